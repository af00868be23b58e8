/*
 * Puts a trailing status icon on a button from a processing status and adjusts its padding.
 * In-progress shows the spinner drawable and completed shows the checkmark; any other status shows
 * no icon. A shown icon gets fixed bounds and is started if it animates. When the spinner is not
 * allowed, all compound drawables are cleared and the padding is reset.
 */
using System.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Widget;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions
{
    public static class AppCompatButtonExtensions
    {
        private static readonly int _completedOkDrawable = Resource.Drawable.ic_checkmark_48dp;
        private static readonly int _spinnerDrawable = Resource.Drawable.shape_progress_circular;

        public static void AddProcessIcons(this Button button, Context context, ProcessingStatus processStatus, bool canShowProcessSpinner = true)
        {
            var iconPadding = 0;
            var paddingAfter = 0;
            if (canShowProcessSpinner)
            {
                // This is the left padding for statuses that show an icon (and for any unlisted
                // status); SetPadding passes paddingAfter as the left edge and iconPadding, always
                // 0, as the right edge.
                paddingAfter = (int)Conversions.DpToPx(56, button);

                var rightIconId = processStatus switch
                {
                    ProcessingStatus.InProgress => _spinnerDrawable,
                    ProcessingStatus.Completed => _completedOkDrawable,
                    _ => 0
                };

                // Statuses that show no icon get only an 8dp left inset.
                if (processStatus is ProcessingStatus.NotStarted or ProcessingStatus.Failed)
                {
                    paddingAfter = (int)Conversions.DpToPx(8, button);
                }

                button.SetCompoundDrawablesWithIntrinsicBounds(0, 0, rightIconId, 0);

                // With no icon there is nothing to size or animate, so the padding is applied and
                // the method returns early.
                if (rightIconId <= 0)
                {
                    button.SetPadding(paddingAfter, 0, iconPadding, 3);
                    return;
                }

                // Only the right slot was set above, so the first non-null compound drawable is
                // the new right icon.
                var rightIcon = button.GetCompoundDrawables().FirstOrDefault(cd => cd != null);
                // The bounds run from 8dp to 40dp on both axes, which makes a 32dp square inset by
                // 8dp.
                rightIcon?.SetBounds((int)Conversions.DpToPx(8, context), (int)Conversions.DpToPx(8, context), (int)Conversions.DpToPx(40, context), (int)Conversions.DpToPx(40, context));

                if (rightIcon is IAnimatable animatable)
                {
                    animatable.Start();
                }
            }
            else
            {
                button.SetCompoundDrawablesWithIntrinsicBounds(0,0,0,0);
            }

            // On the no-spinner path paddingAfter is still 0, so the left padding is cleared as
            // well.
            button.SetPadding(paddingAfter, 0, iconPadding, 3);
        }
    }
}
