/*
 * Declares a pin change event whose arguments pair an IsConnected flag with the PinCodeModel from
 * the API abstractions.
 */
namespace SyvaTro.DrivingRangeApp.Models.Events.Pin
{
    using AppCore.Models.EventService;
    using SyvaTro.Api.Range.Abstractions.Models.PinCodes;

    public class PinChangedEvent : TacPubSubEvent<PinChangedEventArgs>
    {
    }

    public class PinChangedEventArgs
    {
        public bool IsConnected { get; set; }
        public PinCodeModel Pin { get; set; }
    }
}
