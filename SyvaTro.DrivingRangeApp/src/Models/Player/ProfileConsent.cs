namespace SyvaTro.DrivingRangeApp.Models.Player
{
    public interface IProfileConsent
    {
        string Text { get; set; }
    }
    /// <summary>
    /// Syvatro comes first, so it is the default value.
    /// </summary>
    public enum ProfileConsentSourceType
    {
        Syvatro,
        Partner,
        Coach
    }
}
