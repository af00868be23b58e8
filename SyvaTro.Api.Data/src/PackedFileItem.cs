using System;
using System.Collections.Generic;
using SyvaTro.Api.Data.Internal;

namespace SyvaTro.Api.Data
{
    public class PackedFileItem : ExtensibleData
    {
        /// <summary>
        /// The unique identifier of the file item.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// The date and time when the file item was created.
        /// </summary>
        public DateTimeOffset Time { get; set; }

        /// <summary>
        /// The most recent date and time when the file item was updated.
        /// </summary>
        public DateTimeOffset? Updated { get; set; }

        /// <summary>
        /// The client that originally uploaded the file item.
        /// </summary>
        public Client Client { get; set; }

        /// <summary>
        /// The user that originally uploaded the file item.
        /// </summary>
        public User User { get; set; }

        /// <summary>
        /// The groups in which the file item is also found.
        /// </summary>
        public IList<Group> Groups { get; set; }

        public PackedFileItem()
        {
            // Every new instance gets its own id and creation time, taken from the providers.
            Id = GuidProvider.NewGuid();
            // Client and User start as empty objects rather than null, while Groups, Updated and
            // Data stay null.
            Client = new Client();
            User = new User();
            Time = DateTimeProvider.Now();
        }
    }
}
