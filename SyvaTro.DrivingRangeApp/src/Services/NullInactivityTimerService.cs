/*
 * Implements IInactivityTimerService with enable and disable calls that do nothing.
 */
namespace SyvaTro.DrivingRangeApp.Services
{
    public class NullInactivityTimerService : Services.Interfaces.IInactivityTimerService
    {
        public void EnableTimer()
        {
        }

        public void DisableTimer()
        {
        }
    }
}
