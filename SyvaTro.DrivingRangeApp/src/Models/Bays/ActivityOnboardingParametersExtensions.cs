/*
 * Recovers the onboarding parameters from a navigation request when the request carries an
 * activity-flow view model instance that already holds them.
 */
using MvvmCross.ViewModels;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.Models.Bays;

public static class ActivityOnboardingParametersExtensions
{
    /// <summary>
    /// Returns null for requests that only name a view model type, for instances of other types,
    /// and for activity-flow view models whose OnboardingParameters is null.
    /// </summary>
    public static ActivityOnboardingParameters ExtractActivityOnboardingParameters(this MvxViewModelRequest request)
        => (request as MvxViewModelInstanceRequest)?.ViewModelInstance is BaseActivityFlowViewModel
            {
                OnboardingParameters: not null
            } viewmodel
            ? viewmodel.OnboardingParameters
            : null;
}
