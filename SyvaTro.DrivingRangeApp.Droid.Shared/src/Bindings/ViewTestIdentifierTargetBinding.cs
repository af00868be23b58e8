/*
 * Passes a bound string to a View through the SetTestIdentifier extension, one way from the view
 * model. Null or non-string values skip the call entirely, so an earlier identifier is not
 * cleared.
 */
using System;
using Android.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using MvvmCross.Binding;
using MvvmCross.Platforms.Android.Binding.Target;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Bindings
{
 public class ViewTestIdentifierTargetBinding : MvxAndroidTargetBinding
 {
  public ViewTestIdentifierTargetBinding(View target) : base(target)
  {
  }

  public override Type TargetType => typeof(string);

  public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

  protected override void SetValueImpl(object target, object value)
  {
   var self = target as View;
   if (self != null)
   {
    var testID = value as string;
    if (testID != null)
    {
     self.SetTestIdentifier(testID);
    }
   }
  }
 }
}
