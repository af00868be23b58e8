/*
 * Models profile privacy state as record variants: a bare Refresh signal, or Data carrying the
 * settings models to show.
 */
using System.Collections.Generic;
using static SyvaTro.DrivingRangeApp.Models.Settings.SettingsModels;

namespace SyvaTro.DrivingRangeApp.States
{
    public record ProfilePrivacyState
    {
        public sealed record Refresh : ProfilePrivacyState;

        public sealed record Data(List<ISettingsModel> SettingsModels) : ProfilePrivacyState;
    }
}
