namespace SyvaTro.DrivingRangeApp.Models.TermsAndConditions
{
    /// <summary>
    /// What the terms details screen shows: the page kind, and for a consent its title and link,
    /// or the terms HTML to show as is.
    /// </summary>
    public class TermsAndConditionsDetailsParameter
    {
        public TermsAndConditionsDetailsParameterPage Page { get; set; }

        public string Title { get; set; }

        public string Link { get; set; }

        public string HtmlSource { get; set; }
    }
}
