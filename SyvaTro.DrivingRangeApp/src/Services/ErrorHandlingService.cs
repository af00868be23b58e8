/*
 * Handles errors reported from the app. It hides the progress overlay and, unless told not to,
 * shows a generic localized error alert with the same text for every exception. Handled exceptions
 * are passed on to the platform helper for tracking.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Services
{
    public class ErrorHandlingService : IErrorHandlingService
    {
        readonly IProgressHudService _progressHudService;
        readonly IUserInteraction _userInteraction;
        readonly IPlatformHelperService _platformHelperService;

        public ErrorHandlingService(IProgressHudService progressHudService,
            IUserInteraction userInteraction,
            IPlatformHelperService platformHelperService)
        {
            _progressHudService = progressHudService;
            _userInteraction = userInteraction;
            _platformHelperService = platformHelperService;
        }

        public void NotifyUser(Exception e, Type serviceType, bool showAlert = true, [CallerMemberName] string methodName = null)
        {
            // Dismisses the HUD first, so the spinner does not remain on screen behind the alert
            // or after a silent failure.
            _progressHudService.Dismiss();
            if (showAlert)
            {
                _userInteraction.Alert(Strings.ErrorHandlingServiceUnknownError, title: Strings.Error);
            }
        }

        public Task NotifyUserAsync(Exception e, Type serviceType, bool showAlert = true, [CallerMemberName] string methodName = null)
        {
            _progressHudService.Dismiss();
            if (showAlert)
            {
                // Returns the alert's task so callers can await it. When showAlert is false, a
                // completed task is returned instead.
                return _userInteraction.AlertAsync(Strings.ErrorHandlingServiceUnknownError, title: Strings.Error);
            }

            return Task.CompletedTask;
        }

        public void TrackHandledException(Exception exception, IDictionary<string, string> properties = null)
        {
            // Forwards the exception and its optional properties unchanged.
            _platformHelperService.TrackHandledException(exception, properties);
        }
    }
}
