/*
 * Signals a change in safety-border state through the AlertType string.
 */
namespace SyvaTro.Api.Range.Abstractions.Models.Activity.Events
{
    public class SafetyBorderAlertEventArgs : ActivityBaseEventArgs
    {
        // "BordersViolation" or "BordersNormalized"
        public string AlertType { get; set; }
    }
}
