/*
 * Mutable options object handed through the activity onboarding flow. It says where to go or what
 * to call when the flow is done, and how to present it (modal, animated). It also carries the bay,
 * activity, site and demo context gathered on the way. Nested find-my-distance and membership
 * objects hold data for those sub-flows.
 */
using System;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.DrivingRangeApp.Constants;

namespace SyvaTro.DrivingRangeApp.Models.Bays;

public class ActivityOnboardingParameters
{
    public ActivityType ActivityType { get; set; }
    public Type NavigateToViewModelOnDone { get; set; }
    /// <summary>
    /// The callback receives this same parameters object, so it can read anything earlier steps
    /// wrote into it.
    /// </summary>
    public Func<ActivityOnboardingParameters, Task> CallbackWhenDone { get; set; }
    public bool ShowModally { get; set; }
    public bool HasSelectedBayOnce { get; set; }
    public bool SkipTemporaryAccountWarning { get; set; }
    public bool IsBagCreated { get; set; }
    public string BayType { get; set; }

    /// <summary>
    /// Defaults to true, unlike the other flags, so screens animate unless a caller opts out.
    /// </summary>
    public bool ShowAnimated { get; set; } = true;

    public string DynamicBayHitAreaId { get; set; }

    /// <summary>
    /// Get-only and created with the instance, so it is never null; callers fill in its members
    /// rather than replace it.
    /// </summary>
    public FindMyDistanceParameters FindMyDistanceParameters { get; } = new();
    public MembershipsParameters MembershipsParameters { get; } = new();
    public SyvaTro.Api.Range.Abstractions.Models.Activity.Activity Activity { get; set; }
    public bool DemoModeEnabled { get; set; }
    public bool SiteInitializationFailed { get; set; }
    public bool IsChangingBay { get; set; }
    public bool PartnerHasShown { get; set; }
    public Func<bool, Bay, bool, Task<bool>> SessionServiceAction { get; set; }
    public bool DidShowLoading { get; set; }
    public bool FromRoot { get; set; }
    public Func<bool, Task> BaySelectionCancelled { get; set; }
    public Uri VirtualGolfCommandLine { get; set; }
}
