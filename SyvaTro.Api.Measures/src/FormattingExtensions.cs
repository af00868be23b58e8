/*
 * Rounds a nullable double to the nearest multiple of a step, with halves going away from zero.
 */
using System;
using System.ComponentModel;

namespace SyvaTro.Api.Measures
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class FormattingExtensions
    {
        public static double? RoundToIncrement(this double? value, double increment)
        {
            // Null passes through. For 7 with increment 5: 7/5 = 1.4 rounds to 1, giving 5. For
            // -2.5 with increment 1 the result is -3.
            return value is null ? null : Math.Round(value.Value / increment, MidpointRounding.AwayFromZero) * increment;
        }
    }
}
