/*
 * Binds an integer drawable resource id to an Android View's background. Values that are not boxed
 * ints, and targets that are not Views, are silently ignored.
 */
using System;
using MvvmCross.Platforms.Android.Binding.Target;
using Android.Views;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Bindings
{
 public class BackgroundResourceTargetBinding : MvxAndroidTargetBinding
 {
  public BackgroundResourceTargetBinding(object target) : base(target)
  {
  }

  public override Type TargetType => typeof(int);

  protected override void SetValueImpl(object target, object value)
  {
   var self = target as View;
   if (self != null && value is int)
   {
    var imageResource = (int)value;
    self.SetBackgroundResource(imageResource);
   }
  }
 }
}
