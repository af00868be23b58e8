/*
 * Applies a style resource id to a TextView as its text appearance. The default binding mode is
 * OneTime, so by default this happens once, at bind time.
 */
using System;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Platforms.Android.Binding.Target;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Bindings
{
 public class TextViewTextAppearanceTargetBinding : MvxAndroidTargetBinding
 {
  public override MvxBindingMode DefaultMode { get; } = MvxBindingMode.OneTime;

  public TextViewTextAppearanceTargetBinding(TextView target) : base(target)
  {
  }

  public override Type TargetType => typeof(int);

  protected override void SetValueImpl(object target, object value)
  {
   // Reads the base class's Target property rather than the target parameter. Non-int values are
   // ignored.
   var self = Target as TextView;
   if (self != null && value is int)
   {
    var textAppearanceResource = (int)value;
    self.SetTextAppearance(textAppearanceResource);
   }
  }
 }
}
