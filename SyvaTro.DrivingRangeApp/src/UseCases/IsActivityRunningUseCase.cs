/*
 * An activity counts as running whenever the session service holds a current activity, whatever
 * that activity's state.
 */
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.UseCases
{
    public class IsActivityRunningUseCase
    {
        private readonly ISessionService _sessionService;

        public IsActivityRunningUseCase(ISessionService sessionService)
        {
            _sessionService = sessionService;
        }

        /// <summary>
        /// Tells if an activity is currently running
        /// </summary>
        public bool Run() => _sessionService.CurrentActivity != null;
    }
}
