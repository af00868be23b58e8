namespace SyvaTro.DrivingRangeApp.Models.Activity
{
    public interface IPracticeReportCardModel
    {
        /// <summary>
        /// Used as a per-card key; the implementations make it random for each new instance, except
        /// the club cards, which take it from the club id's hash.
        /// </summary>
        public long Id { get; }
    }
}
