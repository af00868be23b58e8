/*
 * Base event envelope holding identity, time, routing topic, subject, type and data version, with
 * defaults filled in at construction and a Validate check to run before an instance is used.
 */
namespace SyvaTro.Golf.Events
{
    using System;

    public partial class Event
    {
        public string Id { get; set; } = Guid.NewGuid().ToString();

        public DateTime EventTime { get; set; } = DateTime.UtcNow;

        public string Topic { get; set; }

        public string Subject { get; set; }

        public string EventType { get; set; }

        public int DataVersion { get; set; } = 1;

        /// <summary>
        /// Checks fields in order and throws on the first failure, so only one problem is reported;
        /// Topic is not checked, and DataVersion must be at least 1.
        /// </summary>
        public virtual void Validate()
        {
            if (Id == null)
            {
                throw new ArgumentException("Id cannot be null");
            }
            else if (Subject == null)
            {
                throw new ArgumentException("Subject cannot be null");
            }
            else if (EventType == null)
            {
                throw new ArgumentException("EventType cannot be null");
            }
            else if (DataVersion <= 0)
            {
                throw new ArgumentException("DataVersion not supported");
            }
        }
    }
}
