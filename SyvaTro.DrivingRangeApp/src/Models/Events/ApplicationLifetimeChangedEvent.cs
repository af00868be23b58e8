/*
 * Declares a pub-sub event whose payload is an MvvmCross lifetime event.
 */
using MvvmCross.Core;
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Models.Events
{
    public class ApplicationLifetimeChangedEvent : TacPubSubEvent<MvxLifetimeEvent>
    {
    }
}
