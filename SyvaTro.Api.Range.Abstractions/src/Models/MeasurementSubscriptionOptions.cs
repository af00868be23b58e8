/*
 * Carries a connection id and the bay ids to subscribe measurements for.
 */
using System;

namespace SyvaTro.Api.Range.Abstractions.Models
{
    public class MeasurementSubscriptionOptions
    {
        public string ConnectionId { get; set; }

        public string[] BayIds { get; set; }
    }
}
