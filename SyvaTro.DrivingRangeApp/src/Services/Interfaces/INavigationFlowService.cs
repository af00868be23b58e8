/*
 * Declares how navigation starts an activity, whether from onboarding parameters, an activity type
 * or a game template. It also continues an existing onboarding and starts a demo.
 */
using System;
using System.Threading.Tasks;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Models.Bays;
using SyvaTro.DrivingRangeApp.Models.Games;
using SyvaTro.DrivingRangeApp.Models.Settings;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    /// <summary>
    /// All steps needed to handle code for navigation flow.
    /// </summary>
    public interface INavigationFlowService
    {
        AutomaticBaySelectionModel LastSelectedBay { get; set; }

        /// <summary>
        /// Each StartActivity overload takes an optional beforeStart callback that receives the
        /// onboarding parameters; it defaults to null.
        /// </summary>
        Task StartActivity(ActivityOnboardingParameters parameters, Action<ActivityOnboardingParameters> beforeStart = null);

        Task StartActivity(ActivityType activityType, Action<ActivityOnboardingParameters> beforeStart = null);

        Task StartActivity(IGameTemplate template, Action<ActivityOnboardingParameters> beforeStart = null);

        Task Continue(ActivityOnboardingParameters parameters);

        Task StartDemo();
    }
}
