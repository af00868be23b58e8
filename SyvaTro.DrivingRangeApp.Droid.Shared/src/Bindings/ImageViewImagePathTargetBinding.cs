/*
 * Loads an image from a bound string path into an image view, picking the loading route from the
 * target's runtime type.
 */
using System;
using Android.Content;
using Android.Widget;
using SyvaTro.AppCore.ImageLoading;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using MvvmCross.Platforms.Android.Binding.Target;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Bindings
{
 public class ImageViewImagePathTargetBinding : MvxAndroidTargetBinding
 {
  public ImageViewImagePathTargetBinding(object target) : base(target)
  {
  }

  public override Type TargetType => typeof(string);

  protected override void SetValueImpl(object target, object value)
  {
   // Null, non-string or empty paths return early, so the view keeps whatever image it already
   // shows.
   if (!(value is string path) || string.IsNullOrEmpty(path)) return;
   switch (target)
   {
    // A GlideImageView receives the path through its ImagePath property. Any other ImageView goes
    // through the LoadImage extension, and other targets are ignored.
    case GlideImageView imageView:
     imageView.ImagePath = path;
     return;
    case ImageView imageView:
     imageView.LoadImage(path);
     return;
    default:
     return;
   }
  }
 }
}
