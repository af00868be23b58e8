/*
 * Wraps a model object in a typed event, taking EventType and DataVersion from the EventAttribute
 * on the model's runtime class.
 */
namespace SyvaTro.Golf.Events
{
    using System;
    using System.Reflection;

    public static class EventGenerator
    {
        public static Event<T> GenerateEvent<T>(string topic, string subject, T data) where T : class
        {
            // Reads the attribute from the runtime type of data, so data must not be null; a class
            // without EventAttribute is rejected.
            var modelType = data.GetType();
            EventAttribute eventAttribute = modelType.GetCustomAttribute<EventAttribute>();
            if (eventAttribute == null)
            {
                throw new ArgumentException("Type not supported");
            }

            var eventInfo = new Event<T>
            {
                Topic = topic,
                EventType = eventAttribute.EventType,
                Subject = subject,
                Data = data,
                DataVersion = eventAttribute.Version
            };

            return eventInfo;
        }
    }
}
