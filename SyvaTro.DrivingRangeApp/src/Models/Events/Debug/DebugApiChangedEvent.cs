/*
 * Declares a debug event whose argument is an immutable struct holding two flags.
 */
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Models.Events.Debug
{
    public class DebugApiChangedEvent : TacPubSubEvent<DebugApiChangedEventArgs>
    {
    }

    /// <summary>
    /// Both flags are set only by the constructor, and default(DebugApiChangedEventArgs) leaves
    /// both of them false.
    /// </summary>
    public readonly struct DebugApiChangedEventArgs
    {
        public bool CloudApiChanged { get; }
        public bool CloudLoginChanged { get; }

        public DebugApiChangedEventArgs(bool cloudApiChanged, bool cloudLoginChanged)
        {
            CloudApiChanged = cloudApiChanged;
            CloudLoginChanged = cloudLoginChanged;
        }
    }
}
