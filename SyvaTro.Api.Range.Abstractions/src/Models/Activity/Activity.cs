/*
 * Describes a running or ended activity as a graph of players, bays, facility and session ids,
 * with free-form activity data kept as raw JSON.
 */
namespace SyvaTro.Api.Range.Abstractions.Models.Activity
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json.Linq;

    public class Activity : LinkObject
    {
        public string Id { get; set; }
        public string Kind { get; set; }
        public string Type { get; set; }
        public string EndReason { get; set; }
        public string SiteId { get; set; }
        public DateTimeOffset CreatedAt { get; set; }
        public DateTimeOffset? EndedAt { get; set; }
        public DateTimeOffset ExpiresAt { get; set; }
        public List<ActivityPlayer> Players { get; set; }
        public List<ActivityBay> Bays { get; set; }
        /// <summary>
        /// Kept as a raw JToken so activity-specific data of any shape passes through without a
        /// fixed schema.
        /// </summary>
        public JToken ActivityData { get; set; }
        public ActivityFacility Facility { get; set; }
        public List<string> SessionIds { get; set; }

        /// <summary>
        /// Both multi flags are stored, not computed from the Bays or Players lists, so they can
        /// disagree with those counts.
        /// </summary>
        public bool IsMultiBayActivity { get; set; }

        public bool IsMultiPlayerActivity { get; set; }
    }
}
