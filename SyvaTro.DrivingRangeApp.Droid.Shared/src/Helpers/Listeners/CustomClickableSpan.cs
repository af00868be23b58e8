/*
 * A clickable text span that forwards each click to a settable action, if one is set.
 */
using System;
using Android.Text.Style;
using Android.Views;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Helpers.Listeners
{
    public class CustomClickableSpan : ClickableSpan
    {
        public Action<View> Click { get; set; }

        public override void OnClick(View widget)
        {
            Click?.Invoke(widget);
        }
    }
}
