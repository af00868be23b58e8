/*
 * Carries a SwitchButtonView's IsSwitchedOn flag in both directions. SetValue writes view-model
 * values into the view, and the view's IsSwitchedOnChanged event is forwarded back through
 * FireValueChanged. The _subscribed flag makes Dispose detach the handler only when
 * SubscribeToEvents actually attached it.
 */
using System;
using System.Reflection;
using MvvmCross.Binding.Bindings.Target;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Bindings
{
 public class SwitchButtonViewTargetBinding : MvxWithEventPropertyInfoTargetBinding
 {
  private readonly SwitchButtonView _target;
  private bool _subscribed;

  public SwitchButtonViewTargetBinding(object target, PropertyInfo propertyInfo) : base(target, propertyInfo)
  {
   _target = target as SwitchButtonView;
  }

  public override void SetValue(object value)
  {
   if (_target == null) return;

   // The value is cast directly, so a null or non-bool value throws here instead of being skipped
   // as in the other bindings.
   _target.IsSwitchedOn = (bool)value;
  }

  public override void SubscribeToEvents()
  {
   if (_target == null) return;

   _subscribed = true;
   _target.IsSwitchedOnChanged += Target_IsSwitchedOnChanged;
  }

  private void Target_IsSwitchedOnChanged(object sender, EventArgs e)
  {
   if (_target == null) return;

   FireValueChanged(_target.IsSwitchedOn);
  }

  protected override void Dispose(bool isDisposing)
  {
   base.Dispose(isDisposing);

   // The handler is removed only on explicit disposal, not when isDisposing is false.
   if (!isDisposing) return;

   if (_target != null && _subscribed)
   {
    _target.IsSwitchedOnChanged -= Target_IsSwitchedOnChanged;
    _subscribed = false;
   }
  }
 }
}
