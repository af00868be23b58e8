/*
 * Class-level marker that EventGenerator reads to stamp an event's type name and data version; the
 * version defaults to 1.
 */
namespace SyvaTro.Golf.Events
{
    using System;

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class EventAttribute : Attribute
    { 
        public string EventType { get; set; }

        public int Version { get; set; }

        public EventAttribute(string eventType, int version = 1)
        {
            EventType = eventType;
            Version = version;
        }
    }
}
