/*
 * Declares a progress overlay that shows optional status text and progress, info, error or success
 * messages, and can be dismissed.
 */
using System;
using System.Threading.Tasks;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    public interface IProgressHudService
    {
        void Show(string status = null, float? progress = null);

        Task ShowAsync(string status = null, float? progress = null);

        void ShowInfoWithStatus(string status);

        void ShowErrorWithStatus(string status);

        Task ShowSuccessWithStatus(string status, int delay = 0);

        /// <summary>
        /// The default delay is TimeSpan.Zero.
        /// </summary>
        void Dismiss(TimeSpan delay = default);
    }
}
