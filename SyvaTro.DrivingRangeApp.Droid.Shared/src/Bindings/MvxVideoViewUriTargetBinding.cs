/*
 * Starts playback on a VideoView as soon as a non-blank URI string is bound, parsing the string
 * with Android.Net.Uri.Parse.
 */
using System;
using Android.Net;
using Android.Widget;
using MvvmCross.Platforms.Android.Binding.Target;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Bindings
{
 public class MvxVideoViewUriTargetBinding : MvxAndroidTargetBinding
 {
  public MvxVideoViewUriTargetBinding(object target) : base(target)
  {
  }

  public override Type TargetType => typeof(string);

  protected override void SetValueImpl(object target, object value)
  {
   var self = target as VideoView;
   if (self != null)
   {
    var strUri = value as string;
    // Null, empty or whitespace-only values leave the current video and its playback untouched.
    if (strUri != null && !string.IsNullOrWhiteSpace(strUri))
    {
     self.SetVideoURI(Android.Net.Uri.Parse(strUri));
     self.Start();
    }
   }
  }
 }
}
