using System;
using Android.Graphics;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions
{
    public static class TextViewExtensions
    {
        public static Tuple<double, double> SizeThatFits(this TextView textView, string text = null)
        {
            if (!string.IsNullOrEmpty(text))
                textView.Text = text;
            // Measure(0,0) is the unspecified spec, so the view reports its natural size. The
            // tuple is (height, width).
            textView.Measure(0, 0);
            return new Tuple<double, double>(textView.MeasuredHeight, textView.MeasuredWidth);
        }

        /// <summary>
        /// Adjust text size method for Typeface class. Typeface class can be useful when we need to measure with not-initialized controls.
        /// </summary>
        /// <param name="typeface">Font typeface to use when calculating</param>
        /// <param name="text">Text that should fit</param>
        /// <param name="desiredWidth">Desired border width in pixels</param>
        /// <param name="desiredHeight">Desired border height in pixels</param>
        /// <param name="maxFontSizePx">Max. font size in pixels</param>
        /// <returns>Suitable font size in pixels</returns>
        public static float AdjustTextSize(this Typeface typeface, string text, int desiredWidth, int desiredHeight = 0, int maxFontSizePx = 0, int fittingStep = 1)
        {
            // Searches down from 200px by fittingStep until the text fits. A fittingStep of 0 or
            // less never ends the loop.
            var size = 200.0f;

            using (var paint = new Paint())
            {
                var bounds = new Rect();
                paint.SetTypeface(typeface);
                paint.TextSize = size;
                paint.GetTextBounds(text, 0, text.Length, bounds);

                var goesOutsideBorders = true;

                while (goesOutsideBorders)
                {
                    size -= fittingStep;
                    paint.TextSize = size;
                    paint.GetTextBounds(text, 0, text.Length, bounds);
                    if (desiredHeight > 0)
                        goesOutsideBorders = bounds.Width() > desiredWidth | bounds.Height() > desiredHeight;
                    else
                        goesOutsideBorders = bounds.Width() > desiredWidth;
                }

                // The cap applies after fitting, so it can only make the text smaller.
                if (maxFontSizePx > 0 && size > maxFontSizePx)
                    size = maxFontSizePx;
                return size;
            }
        }

        public static void AdjustTextSize(this TextView textView, int desiredWidth, int desiredHeight = 0, int maxFontSizePx = 0, int fittingStep = 1)
        {
            var size = textView.Typeface.AdjustTextSize(textView.Text, desiredWidth, desiredHeight, maxFontSizePx, fittingStep);
            textView.SetTextSize(global::Android.Util.ComplexUnitType.Px, size);
        }

        public static void AdjustTextSize(this TextView textView, IWindowManager windowManager, float widthPercentage, int maxFontSize)
        {
            if (windowManager is null)
                return;

            // Fits to a fraction of the screen width, e.g. 0.5 on a 1080px screen gives 540px.
            var displayMetrics = new DisplayMetrics();
            windowManager.DefaultDisplay.GetMetrics(displayMetrics);
            var size = textView.Typeface.AdjustTextSize(textView.Text, (int)(displayMetrics.WidthPixels * widthPercentage), 0, maxFontSize);
            textView.SetTextSize(global::Android.Util.ComplexUnitType.Px, size);
        }

        /// <summary>
        /// Android textView widget (and probably many others) has font related paddings. 
        /// This fix method adjusts view properties to properly display a textView within its given bounds.
        /// </summary>
        public static TextView FixFontRelatedPaddings(this TextView textView, float ratio = 0.5f)
        {
            var textSize = textView.TextSize;

            // Example: 40px text with ratio 0.5 moves the view up by 20px.
            var correction = -textSize * ratio;

            textView.TranslationY = correction;
            return textView;
        }

        public static void SetText(this TextView textView, string text)
        {
            textView.SetText(text, TextView.BufferType.Normal);
        }

        public static void SetText(this TextView textView, ISpanned text)
        {
            textView.SetText(text, TextView.BufferType.Normal);
        }
    }
}
