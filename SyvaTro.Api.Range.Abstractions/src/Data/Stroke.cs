/*
 * A stroke from the range, carrying bay, session, target, club and player details and up to three
 * measurements plus data quality. Each measurement block and the quality block are read first as
 * raw JTokens under their JSON names. OnDeserialized then converts them into the typed properties,
 * which are JsonIgnore, so serializing a stroke writes only the raw tokens.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyvaTro.Api.Range.Abstractions.Models;

namespace SyvaTro.Api.Range.Abstractions.Data
{
	public class Stroke: LinkObject
	{
		public Guid Id { get; set; }

		public string BayId { get; set; }

		public string BayName { get; set; }

		public double[] BayPosition { get; set; }

		public double[] TeePosition { get; set; }

		public string SessionId { get; set; }

		public string[] SessionIds { get; set; }

		public string ConfigurationId { get; set; }

		public string TargetId { get; set; }

		public string Club { get; set; }

		public Player Player { get; set; }

		public string ActivityId { get; set; }

		[JsonProperty("ProBallMeasurement")]
		public JToken ProBallMeasurementRaw { get; set; }

		/// <summary>
		/// Filled only by OnDeserialized; setting it directly changes nothing in serialized output
		/// unless ProBallMeasurementRaw is updated too.
		/// </summary>
		[JsonIgnore]
		public RangeMeasurement ProBallMeasurement { get; set; }

		[JsonProperty("SiteMeasurement")]
		public JToken SiteMeasurementRaw { get; set; }

		[JsonIgnore]
		public RangeMeasurement SiteMeasurement { get; set; }

		[JsonProperty("Measurement")]
		public JToken MeasurementRaw { get; set; }

		[JsonIgnore]
		public RangeMeasurement Measurement { get; set; }

		[JsonProperty("DataQuality")]
		public JToken DataQualityRaw { get; set; }

		[JsonIgnore]
		public DataQuality DataQuality { get; set; }

		/// <summary>
		/// Json.NET calls this after populating the object. An absent block leaves its raw token
		/// null, and the ?. keeps the matching typed property null.
		/// </summary>
		[OnDeserialized]
		private void OnDeserialized(StreamingContext context)
		{
			this.ProBallMeasurement = this.ProBallMeasurementRaw?.ToObject<RangeMeasurement>();
			this.SiteMeasurement = this.SiteMeasurementRaw?.ToObject<RangeMeasurement>();
			this.Measurement = this.MeasurementRaw?.ToObject<RangeMeasurement>();
			this.DataQuality = this.DataQualityRaw?.ToObject<DataQuality>();
		}
	}
}
