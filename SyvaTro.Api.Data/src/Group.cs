using System;

namespace SyvaTro.Api.Data
{
    /// <summary>
    /// Represents a top-level or child type in the group tree hierarchy.
    /// </summary>
    public class Group : ExtensibleData
    {
        /// <summary>
        /// The unique identifier of the group item.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// The human readable name of the group item.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The kind of the group item.
        /// </summary>
        public string Kind { get; set; }
    }
}
