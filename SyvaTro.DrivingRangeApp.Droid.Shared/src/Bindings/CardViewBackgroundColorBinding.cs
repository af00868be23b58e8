/*
 * Sets a CardView's card background colour from a bound Android.Graphics.Color. It overrides
 * SetValueImpl of the inherited colour binding so that the card's own SetCardBackgroundColor is
 * called.
 */
using System;
using AndroidX.CardView.Widget;
using AndroidX.CardView.Widget;
using MvvmCross.Plugin.Color.Platforms.Android.BindingTargets;
using Android.Graphics;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Bindings
{
 public class CardViewBackgroundColorBinding : MvxViewColorBinding
 {
  public CardViewBackgroundColorBinding(CardView cardView) : base(cardView)
  {
  }
  public override Type TargetType => typeof(Android.Graphics.Color);
  
  protected override void SetValueImpl(object target, object value)
  {
   var self = target as CardView;
   // Values of any other colour type, such as System.Drawing.Color, are ignored rather than
   // converted.
   if (self != null && value is Android.Graphics.Color)
   {
    var color = (Android.Graphics.Color)value;
    self.SetCardBackgroundColor(color);
   }
  }
 }
}
