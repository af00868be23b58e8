/*
 * Declares a normalization-settings pub-sub event with no typed payload argument.
 */
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Models.Events.Settings
{
    public class SettingsNormalizationChangedEvent : TacPubSubEvent
    {
    }
}
