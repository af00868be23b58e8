/*
 * Declares the debug settings as plain read/write properties. The Preferences implementation
 * persists each value as soon as it is set.
 */
using System;
using System.Collections.Generic;
using SyvaTro.DrivingRangeApp.Debugging.Models;

namespace SyvaTro.DrivingRangeApp.Debugging.Services
{
    /// <summary>
    /// Settings that only the debug menu changes.
    /// </summary>
    public interface IDebugSettingsService
    {
        bool IsDebugEnabled { get; set; }

        string LastSelectedBay { get; set; }

        string RenderServerUrl { get; set; }

        string FileUploadUrl { get; set; }

        string FileUploadApiKey { get; set; }

        string WifiSsid { get; set; }

        string WifiPassphrase { get; set; }

        bool UseDebugWifi { get; set; }

        bool UseDebugVersion { get; set; }

        string DebugVersion { get; set; }

        bool IsFriendsFeatureEnabled { get; set; }

        bool IsSalesDemoEnabled { get; set; }

        bool DebugBullseyeChampionshipEnabled { get; set; }

        bool DebugBullseyeChampionshipAvailable { get; set; }

        /// <summary>
        /// Has no null state; the Preferences implementation returns the current UTC time when the
        /// value was never set.
        /// </summary>
        DateTime DebugBullseyeChampionshipEndDate { get; set; }

        /// <summary>
        /// The Preferences implementation returns a fresh copy on every get, so edit the list and
        /// then assign it back.
        /// </summary>
        List<SimulateShotPreset> SimulateShotPresets { get; set; }
    }
}
