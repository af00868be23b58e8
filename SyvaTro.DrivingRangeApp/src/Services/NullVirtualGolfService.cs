/*
 * Implements IVirtualGolfService with availability flags that stay false and a settable
 * command-line URI. Starting a casual game or virtual golf, or toggling availability, throws
 * NotImplementedException.
 */
using System;
using System.Threading.Tasks;
using SyvaTro.DrivingRangeApp.Models.Bays;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Services
{
    public class NullVirtualGolfService : IVirtualGolfService
    {
        /// <summary>
        /// These are getter-only with no initialiser or constructor, so both read false.
        /// </summary>
        public bool IsVirtualGolfAvailable { get; }

        public bool IsVirtualGolfAppInstalled { get; }

        public string VirtualGolfCommandLineAbsoluteUri { get; set; }

        public Task StartCasualGame(ActivityOnboardingParameters onboardingParameters)
        {
            throw new NotImplementedException();
        }

        public Task StartVirtualGolf(ActivityOnboardingParameters onboardingParameters)
        {
            throw new NotImplementedException();
        }

        public void ToggleVirtualGolfAvailability()
        {
            throw new NotImplementedException();
        }
    }
}
