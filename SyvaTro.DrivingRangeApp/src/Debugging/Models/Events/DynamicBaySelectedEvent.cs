/*
 * Declares an event whose argument object carries a ForceUpdate flag and a bay position held as a
 * double array.
 */
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Debugging.Models.Events
{
    public class DynamicBaySelectedEventArgs
    {
        public bool ForceUpdate { get; set; }
        public double[] DynamicBayPosition{ get; set; }
    }
    
    public class DynamicBaySelectedEvent : TacPubSubEvent<DynamicBaySelectedEventArgs>
    {

    }
}
