/*
 * Envelope for a received live trajectory: receive time, site id, parsed trajectory and raw text.
 */
using System;

namespace SyvaTro.Api.Range.Abstractions.Data
{
	public class LiveTrajectoryMessage
    {
        public DateTimeOffset ReceiveTime { get; set; }
        public LiveTrajectory LiveTrajectory { get; set; }
        public string SiteId { get; set; }
        public string RawMessage { get; set; }
	}
}
