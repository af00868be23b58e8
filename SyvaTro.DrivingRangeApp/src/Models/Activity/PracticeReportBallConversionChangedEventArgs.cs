/*
 * Carries whether the practice report's ball conversion is set to normalized.
 */
using System;

namespace SyvaTro.DrivingRangeApp.Models.Activity
{
    public class PracticeReportBallConversionChangedEventArgs : EventArgs
    {
        public bool IsNormalized { get; set; }
    }
}
