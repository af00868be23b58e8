/*
 * Holds one golf session as a plain property bag that implements IExtensibleData directly, with
 * its own Data dictionary, rather than extending ExtensibleData. Only Id and Time get values in
 * the constructor, so Strokes, Groups and Data stay null until assigned, and callers must check
 * before iterating them.
 */
namespace SyvaTro.Api.Data.Golf
{
    using System;
    using System.Collections.Generic;
    using SyvaTro.Api.Data.Internal;

    public class Session : IExtensibleData
    {
        public Session()
        {
            // Every new Session gets a fresh id and the current time; a deserializer overwrites
            // both afterwards.
            this.Id = GuidProvider.NewGuid();
            this.Time = DateTimeProvider.Now();
        }

        public Guid Id { get; set; }

        public string Kind { get; set; }

        public DateTimeOffset Time { get; set; }

        public Client Client { get; set; }

        public Radar Radar { get; set; }

        public User User { get; set; }

        public Player Player { get; set; }

        public Environment Environment { get; set; }

        public IList<Stroke> Strokes { get; set; }

        /// <summary>
        /// Null until assigned; the constructor leaves it unset, unlike Time.
        /// </summary>
        public DateTimeOffset? Updated { get; set; }

        public string Version { get; set; }

        public IList<Group> Groups { get; set; }

        public IDictionary<string, object> Data { get; set; }
    }
}
