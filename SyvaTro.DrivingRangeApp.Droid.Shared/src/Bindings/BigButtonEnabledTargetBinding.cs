/*
 * Sends a bool from the view model into a BigButton through its Enable method. Non-bool values and
 * non-BigButton targets are skipped without error.
 */
using System;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;
using MvvmCross.Platforms.Android.Binding.Target;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Bindings
{
 public class BigButtonEnabledTargetBinding : MvxAndroidTargetBinding
 {
  public BigButtonEnabledTargetBinding(BigButton target) : base(target)
  {
  }

  public override Type TargetType => typeof(bool);

  protected override void SetValueImpl(object target, object value)
  {
   var self = target as BigButton;
   if (self != null && value is bool)
   {
    var boolValue = (bool)value;
    self.Enable(boolValue);
   }
  }
 }
}
