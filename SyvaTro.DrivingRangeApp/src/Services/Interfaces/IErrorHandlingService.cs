/*
 * Reports exceptions to the user sync or async, with the calling method name filled in by
 * CallerMemberName, and records handled exceptions with optional string properties.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    public interface IErrorHandlingService
    {
        void NotifyUser(Exception e, Type serviceType, bool showAlert = true, [CallerMemberName] string methodName = null);
        Task NotifyUserAsync(Exception e, Type serviceType, bool showAlert = true, [CallerMemberName] string methodName = null);
        void TrackHandledException(Exception exception, IDictionary<string, string> properties = null);
    }
}
