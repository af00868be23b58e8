namespace SyvaTro.Api.Range.Abstractions.Models.LeaderBoard
{
    /// <summary>
    /// Value names the result column sorted on, "Value1" or "Value2".
    /// </summary>
    public class SortBy
    {
        public string Value { get; set; }
        public bool Ascending { get; set; }
    }
}
