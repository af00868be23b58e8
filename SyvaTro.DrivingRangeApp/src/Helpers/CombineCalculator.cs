using System;

namespace SyvaTro.DrivingRangeApp.Helpers
{
    public static class CombineCalculator
    {
        /// <summary>
        /// Calculate combine for a single target
        /// </summary>
        /// <param name="targetDistance">Distance to target in meters</param>
        /// <param name="distanceToPin">Distance from real carry to pin or 2nd target in meters</param>
        /// <returns>Combine [0-100]</returns>
        public static int CalculateCombineForTarget(double targetDistance, double distanceToPin)
        {
            // The miss is taken relative to the target; a targetDistance of zero gives an infinite
            // or NaN ratio.
            var errorPercentage = distanceToPin / targetDistance;
            double errorMaximum;

            // Targets of 55 m or more allow a fixed 24% error; shorter targets allow more.
            if (targetDistance >= 55.0)
            {
                errorMaximum = 0.24;
            }
            else
            {
                // Example: a 33 m target gives 22/110 = 0.2, and 0.2^1.5 ≈ 0.089, so the allowance
                // is about 0.329.
                var distanceToShort = 55 - targetDistance;
                errorMaximum = 0.24 + Math.Pow(distanceToShort / 110, 1.5);
            }

            // The 5% margins at both ends make the score reach 100 a little before a perfect shot
            // and reach 0 a little after the allowance. Example at 0.24: a ratio of 0.012 or less
            // scores 100, above 0.252 scores 0, and 0.12 scores 55.
            if (errorPercentage > errorMaximum * 1.05)
            {
                return 0;
            }
            else if (errorPercentage <= errorMaximum * 0.05)
            {
                return 100;
            }
            else
            {
                return (int) Math.Round((1 - (errorPercentage / errorMaximum)) * 100 + 5, 0);
            }
        }

        /// <summary>
        /// Calculate combine for a single target on the driving range
        /// </summary>
        /// <param name="x">Abs distance from target in meters</param>
        /// <param name="z">Abs carry shot in meters</param>
        /// <returns>Combine [0-100]</returns>
        public static int CalculateCombineScoreForDrive(double x, double z)
        {
            int i;
            // The empty loop raises the score level i until the miss x no longer exceeds that
            // level's threshold, which grows with i and with carry z; it stops at 101 at most.
            for (i = 1; x > Math.Pow(i, 2.3) * Math.Pow(z, 3.2) / 2.4875e6 + 2.03 * i + 55 && i < 101; i++)
            {
            }

            // The result is the last level passed, from 0 to 100; a miss of 55 m or less gives 0.
            return i - 1;
        }
    }
}
