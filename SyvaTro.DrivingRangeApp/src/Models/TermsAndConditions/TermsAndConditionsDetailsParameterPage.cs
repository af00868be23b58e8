/*
 * Names the page variants a terms and conditions details view can be given, covering profile
 * creation, settings and consent.
 */
using SyvaTro.Api.Range.Abstractions.Models.Activity;

namespace SyvaTro.DrivingRangeApp.Models.TermsAndConditions
{
    public enum TermsAndConditionsDetailsParameterPage
    {
        TermsAndConditions,
        CreateProfile,
        SettingsTermsAndConditions, 
        SettingsPrivacyNotice,
        Consent
    }
}
