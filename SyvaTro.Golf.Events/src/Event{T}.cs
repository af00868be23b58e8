/*
 * Generic event carrying a typed payload; Validate adds a null-payload check to the base checks,
 * and Convert copies the envelope onto a new payload type.
 */
namespace SyvaTro.Golf.Events
{
    using System;

    public partial class Event<T> : Event where T : class
    {
        public T Data { get; set; }

        public override void Validate()
        {
            base.Validate();

            if (Data == null)
            {
                throw new ArgumentException("Data is null");
            }
        }

        /// <summary>
        /// Copies every envelope field, including Id and EventTime, so the result stands for the
        /// same event; a null Data stays null and convertFunc is not called.
        /// </summary>
        public Event<T2> Convert<T2>(Func<T, T2> convertFunc) where T2 : class
        {
            var convertedEvent = new Event<T2>
            {
                Id = Id,
                Topic = Topic,
                Subject = Subject,
                EventType = EventType,
                EventTime = EventTime,
                Data = Data != null ? convertFunc(Data) : default(T2),
                DataVersion = DataVersion
            };

            return convertedEvent;
        }
    }
}
