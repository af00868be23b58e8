/*
 * Declares a pub-sub event whose payload holds the previous and the new UnitSystemInfo; both are
 * get-only and fixed by the constructor.
 */
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Models.Events
{
    public class UnitsChangedEvent : TacPubSubEvent<UnitsChangedEventArgs>
    {
    }

    public class UnitsChangedEventArgs
    {
        public UnitSystemInfo OldValue { get; }
        public UnitSystemInfo NewValue { get; }

        public UnitsChangedEventArgs(UnitSystemInfo oldValue, UnitSystemInfo newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }
    }
}
