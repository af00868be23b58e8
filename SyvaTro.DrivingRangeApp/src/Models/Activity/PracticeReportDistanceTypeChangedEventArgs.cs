/*
 * Carries the distance type picked on the practice report.
 */
using System;

namespace SyvaTro.DrivingRangeApp.Models.Activity
{
    public class PracticeReportDistanceTypeChangedEventArgs : EventArgs
    {
        public PracticeReportDistanceType SelectedDistanceType { get; set; }
    }
}
