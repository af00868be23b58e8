/*
 * Blends colors and eases values for animations. Colors blend either per channel in a straight
 * line or by normalized Gaussian weights over colors spaced evenly on 0 to 1, with
 * AnimatedColorGaussian as the two-color case. CalcWithEase maps a step count onto a value range
 * through a polynomial curve chosen by EaseType.
 */
using System;
using System.Drawing;

namespace SyvaTro.DrivingRangeApp.Skia.Helper
{
    public static class EaseHelper
    {
        /// <summary>
        /// Should not be used by Skia animations, will spawn a ton of objects.
        /// </summary>
        public static System.Drawing.Color AnimatedColorGaussian(System.Drawing.Color start, System.Drawing.Color end, float f)
        {
            if (float.IsNaN(f))
            {
                return end;
            }

            return InterpolateColor(new[] { start, end }, f);
        }

        public static System.Drawing.Color AnimatedColorLinear(System.Drawing.Color start, System.Drawing.Color end, float f)
        {
            if (float.IsNaN(f))
            {
                return end;
            }

            // This is simple linear interpolation between two colors
            var red = start.R + (end.R - start.R) * f;
            var green = start.G + (end.G - start.G) * f;
            var blue = start.B + (end.B - start.B) * f;

            // Casts truncate and alpha is 255; e.g. R from 0 to 255 at f 0.5 gives 127.5, stored
            // as 127.
            return System.Drawing.Color.FromArgb((int)red, (int)green, (int)blue);
        }

        public static System.Drawing.Color InterpolateColor(System.Drawing.Color[] colors, double x)
        {
            double newR = 0, newG = 0, newB = 0;
            double total = 0;
            // Color i sits at i/(n-1), so three colors sit at 0, 0.5 and 1.
            double step = 1.0 / (colors.Length - 1);
            double c = 0;
            foreach (var t in colors)
            {
                // Gaussian weight with variance 0.035; the constant divisor cancels once each
                // weight is divided by total.
                total += Math.Exp(-(x - c) * (x - c) / 2 / 0.035) / Math.Sqrt(2 * Math.PI * 0.035);
                c += step;
            }
            c = 0;

            foreach (var color in colors)
            {
                var f = Math.Exp(-(x - c) * (x - c) / 2 / 0.035) / Math.Sqrt(2 * Math.PI * 0.035);
                c += step;

                // For two colors at x 0 the end color weighs about exp(-14.3), so the result is
                // nearly start; at x 0.5 both weigh equally.
                newR += color.R * f / total;
                newG += color.G * f / total;
                newB += color.B * f / total;
            }

            return System.Drawing.Color.FromArgb(255, (byte)newR, (byte)newG, (byte)newB);
        }

        public enum EaseType
        {
            None,
            InOut,
            In,
            Out
        }

        public static float CalcWithEase(float currentStep, float beginValue, float changeInValue, float totalSteps, EaseType type)
        {
            // Progress becomes a fraction t; a totalSteps of zero gives infinity or NaN rather
            // than an exception.
            currentStep = currentStep / totalSteps;
            float currentStepSquared = currentStep * currentStep;
            float currentStepCubed = currentStepSquared * currentStep;
            switch (type)
            {
                case EaseType.None:
                    return beginValue + changeInValue * (currentStep);
                case EaseType.InOut:
                    // 6t^5 - 15t^4 + 10t^3, flat at both ends; t 0.5 gives exactly 0.5.
                    return beginValue + changeInValue * (6 * currentStepCubed * currentStepSquared + -15 * currentStepSquared * currentStepSquared + 10 * currentStepCubed);
                case EaseType.In:
                    return beginValue + changeInValue * (currentStepCubed);
                case EaseType.Out:
                    // Equals 1-(1-t)^4, so t 0.5 already reaches 0.9375 of the change.
                    return beginValue + changeInValue * (-1 * currentStepSquared * currentStepSquared + 4 * currentStepCubed + -6 * currentStepSquared + 4 * currentStep);
            }
            // Any other EaseType value yields 0, not beginValue.
            return 0;
        }
    }
}
