/*
 * Envelope for a received stroke: receive and impact times, kind, ids, site, parsed Stroke and raw
 * text.
 */
using System;

namespace SyvaTro.Api.Range.Abstractions.Data
{
	public class StrokeMessage
	{
		/// <summary>
		/// Receive time
		/// </summary>
		public DateTimeOffset ReceiveTime { get; set; }

		public Stroke Stroke { get; set; }

		public string RawMessage { get; set; }

		public string Kind { get; set; }
		
		public string Id { get; set; }
		
		public string SiteId { get; set; }

		public DateTimeOffset ImpactTime { get; set; }
	}
}
