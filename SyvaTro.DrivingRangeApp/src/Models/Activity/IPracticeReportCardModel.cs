namespace SyvaTro.DrivingRangeApp.Models.Activity
{
    public interface IPracticeReportCardModel
    {
        /// <summary>
        /// Used as a per-card key; the implementations above make it random for each new instance.
        /// </summary>
        public long Id { get; }
    }
}
