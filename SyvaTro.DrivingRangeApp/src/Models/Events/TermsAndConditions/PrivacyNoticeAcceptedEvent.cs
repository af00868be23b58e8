/*
 * Declares a privacy-notice-accepted pub-sub event with no typed payload argument.
 */
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Models.Events.TermsAndConditions
{
    public class PrivacyNoticeAcceptedEvent : TacPubSubEvent
    {
    }
}
