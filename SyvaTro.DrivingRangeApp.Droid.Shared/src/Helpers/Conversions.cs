/*
 * Converts between dp, sp and pixels using the display metrics of a view's or context's resources.
 * Each overload returns 0 when it has no resources.
 */
using Android.Content;
using Android.Util;
using Android.Views;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Helpers
{
    public static class Conversions
    {
        public static float DpToPx(float dp, View view)
        {
            if (view?.Resources == null)
            {
                return 0;
            }

            // The result is dp multiplied by the display density; for example, 8dp at density
            // 2.625 gives 21px.
            return TypedValue.ApplyDimension(ComplexUnitType.Dip, dp, view.Resources.DisplayMetrics);
        }

        public static float DpToPx(float dp, Context context)
        {
            if (context?.Resources == null)
            {
                return 0;
            }

            return TypedValue.ApplyDimension(ComplexUnitType.Dip, dp, context.Resources.DisplayMetrics);
        }


        public static float PxToDp(float px, View view)
        {
            if (view?.Resources == null)
            {
                return 0;
            }

            return TypedValue.ApplyDimension(ComplexUnitType.Px, px, view.Resources.DisplayMetrics);
        }

        public static float PxToDp(float px, Context context)
        {
            if (context?.Resources == null)
            {
                return 0;
            }

            return TypedValue.ApplyDimension(ComplexUnitType.Px, px, context?.Resources?.DisplayMetrics);
        }

        /// <summary>
        /// Sp uses the scaled density, which includes the user's font scale, and the cast drops the
        /// fraction; for example, 14sp at a scaled density of 3.3 gives 46.2, truncated to 46.
        /// </summary>
        public static int SpToPx(float sp, View view)
        {
            if (view?.Resources == null)
            {
                return 0;
            }

            return (int)TypedValue.ApplyDimension(ComplexUnitType.Sp, sp, view?.Resources?.DisplayMetrics);
        }
        
        public static int SpToPx(float sp, Context context)
        {
            if (context?.Resources == null)
            {
                return 0;
            }

            return (int)TypedValue.ApplyDimension(ComplexUnitType.Sp, sp, context?.Resources?.DisplayMetrics);
        }
    }
}
