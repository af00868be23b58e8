/*
 * Declares an event whose argument object carries an environment type string and an Environment
 * value.
 */
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Debugging.Models.Events
{
    public class EnvironmentSelectedEventArgs
    {
        public string EnvironmentType { set; get; }
        public Environment Environment { set; get; }
    }
    
    public class EnvironmentSelectedEvent : TacPubSubEvent<EnvironmentSelectedEventArgs>
    {

    }
}
