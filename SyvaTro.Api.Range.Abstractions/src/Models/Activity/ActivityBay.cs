/*
 * Describes one bay within an activity, with optional start and end times, the bay's players and
 * the id of its active player.
 */
namespace SyvaTro.Api.Range.Abstractions.Models.Activity
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;

    public class ActivityBay : LinkObject
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public DateTimeOffset? StartedAt { get; set; }
        public DateTimeOffset? EndedAt { get; set; }
        public string ActivePlayerId { get; set; }
        public List<ActivityBayPlayer> Players { get; set; }
    }
}
