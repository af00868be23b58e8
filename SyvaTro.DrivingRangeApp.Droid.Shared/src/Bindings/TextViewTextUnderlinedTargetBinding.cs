/*
 * Shows a bound string in a TextView with an underline across its whole length, updating one way
 * from the view model.
 */
using System;
using MvvmCross.Platforms.Android.Binding.Target;
using MvvmCross.Binding;
using Android.Widget;
using Android.Text.Style;
using Android.Text;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Bindings
{
 public class TextViewTextUnderlinedTargetBinding : MvxAndroidTargetBinding
 {
  public override MvxBindingMode DefaultMode { get; } = MvxBindingMode.OneWay;

  public TextViewTextUnderlinedTargetBinding(TextView target) : base(target)
  {
  }

  public override Type TargetType => typeof(string);

  protected override void SetValueImpl(object target, object value)
  {
   var self = Target as TextView;
   if (self != null)
   {
    var text = value as string;
    if (text != null)
    {
     var content = new SpannableString(text);
     // The span runs from index 0 to the string length, so an empty string gets an empty span and
     // no visible underline. A null value leaves the previous text in place.
     content.SetSpan(new UnderlineSpan(), 0, content.Length(), 0);
     self.TextFormatted = content;
    }
   }
  }
 }
}
