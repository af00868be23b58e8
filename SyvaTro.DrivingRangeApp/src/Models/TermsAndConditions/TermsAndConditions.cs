namespace SyvaTro.DrivingRangeApp.Models.TermsAndConditions
{
    /// <summary>
    /// One entry of the portal's terms or privacy list; Value holds the page's HTML.
    /// </summary>
    public class TermsAndConditions
    {
        public string Value { get; set; }
    }
}
