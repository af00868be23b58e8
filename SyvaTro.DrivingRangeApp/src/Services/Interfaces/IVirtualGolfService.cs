using System.Threading.Tasks;
using SyvaTro.DrivingRangeApp.Models.Bays;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    /// <summary>
    /// Launches and manages Virtual Golf games from onboarding parameters.
    /// </summary>
    public interface IVirtualGolfService
    {
        bool IsVirtualGolfAvailable { get; }

        /// <summary>
        /// Available and installed differ: the feature can be enabled while the app is missing.
        /// </summary>
        bool IsVirtualGolfAppInstalled { get; }

        /// <summary>
        /// The command line URI used to launch the Virtual Golf app.
        /// </summary>
        string VirtualGolfCommandLineAbsoluteUri { get; set; }

        /// <summary>
        /// Start regular casual mode VG game
        /// </summary>
        Task StartCasualGame(ActivityOnboardingParameters onboardingParameters);

        /// <summary>
        /// Start a VG tournament, which it will feed with telemetry
        /// </summary>
        Task StartVirtualGolf(ActivityOnboardingParameters onboardingParameters);

        /// <summary>
        /// Use for testing only, will enable you to toggle VG on and off
        /// To be used from developers toolbox or a debug solution.
        /// </summary>
        void ToggleVirtualGolfAvailability();
    }
}
