/*
 * Stroke variant with time, ball and tags; its Measurement hides the base RangeMeasurement with a
 * ProMeasurement.
 */
using System;

namespace SyvaTro.Api.Range.Abstractions.Data
{
	public class ProStroke : Stroke
	{
		public DateTimeOffset Time { get; set; }

		public string Ball { get; set; }

		public StrokeTag[] Tags { get; set; }

		public new ProMeasurement Measurement { get; set; }

		public ProMeasurement NormalizedMeasurement { get; set; }
	}
}
