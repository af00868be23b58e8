using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Account;
using SyvaTro.Api.Range.Abstractions.Models.Activity;
using SyvaTro.Api.Range.Abstractions.Models.Equipment;
using SyvaTro.DrivingRangeApp.Models.Demo;
using SyvaTro.DrivingRangeApp.Models.Settings;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    /// <summary>
    /// Demo mode: the demo data, the demo bay, and simulated shots.
    /// </summary>
    public interface IDemoService
    {
        event EventHandler<bool> EnabledChanged;

        /// <summary>
        /// IsSalesDemo is separate from Enabled.
        /// </summary>
        bool IsSalesDemo { get; }

        bool Enabled { get; }

        /// <summary>
        /// Whether the demo service has been setup yet. Be careful when using this value, since it's not an independent flag, but rather one that's tied to a number of other parts of the app
        /// </summary>
        bool Initialized { get; set; }

        string FacilityName { get; }

        /// <summary>
        /// Whether we're showing range data that exactly matches the current range env or if a close "fake" is used instead
        /// </summary>
        DemoRangeType DemoRangeType { get; set; }

        Manifest Manifest { get; }

        ApiData ApiData { get; }

        StrokeData StrokeData { get; }

        /// <summary>
        /// Profile can be set, so demo code can swap the shown profile.
        /// </summary>
        Profile Profile { get; set; }

        SystemVersion SystemVersion { get; }

        string CurrentDemoAssetPath { get; }

        void StartDemoMode();

        /// <summary>
        /// Loads the given demo range by finding a matching demo asset, or fallback to one if it does not exist.
        /// </summary>
        /// <param name="demoRangeType">The demo range type.</param>
        /// <param name="waitForEnabledEvents">Whether or not to wait with the task returning until the enabled event has triggered.</param>
        Task<bool> SelectDemoRange(DemoRangeType demoRangeType, bool waitForEnabledEvents = true);

        /// <summary>
        /// extract defaults to false.
        /// </summary>
        Task LoadDemoAsset(bool extract = false);

        /// <summary>
        /// ExitDemoMode and EndDemoMode are separate members, so callers must pick the right one.
        /// </summary>
        void ExitDemoMode();

        void EndDemoMode();

        /// <summary>
        /// Demo shots come from the loaded StrokeData.
        /// </summary>
        Task SimulateShot();

        /// <summary>
        /// The bay used while in demo mode.
        /// </summary>
        Bay GetDemoBay();

        /// <summary>
        /// Patches the demo strokes with the provided target ans club.
        /// </summary>
        /// <param name="target">The target to patch to</param>
        /// <param name="club">The club to patch to</param>
        /// <returns>The patched strokes</returns>
        List<Stroke> GetPatchedStrokes(ActivityBayPlayer player, Target target, Club club);
    }
}
