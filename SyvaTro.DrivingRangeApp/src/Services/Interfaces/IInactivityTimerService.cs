/*
 * Offers a single call to switch the inactivity timer on; nothing here turns it off.
 */
namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    public interface IInactivityTimerService {
        void EnableTimer();
    }
}
