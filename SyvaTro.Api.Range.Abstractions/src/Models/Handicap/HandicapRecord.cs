namespace SyvaTro.Api.Range.Abstractions.Models.Handicap
{
    /// <summary>
    /// The player's current handicap and its last change.
    /// </summary>
    public class HandicapRecord
    {
        public double HcpNew { get; set; }
        public double HcpChange { get; set; }
    }
}
