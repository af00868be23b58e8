/*
 * Reuses the practice report bottom bar but labels its conversion control with the normalize text.
 */
using SyvaTro.DrivingRangeApp.Resources;

namespace SyvaTro.DrivingRangeApp.Models.Activity
{
    public class ShotAnalysisBottomBarModel : PracticeReportBottomBarModel
    {
        public override string ConvertText => Strings.Normalize;
    }
}
