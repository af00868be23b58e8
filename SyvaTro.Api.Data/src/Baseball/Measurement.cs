/*
 * Top-level baseball record that ties an identified, timestamped event to its optional Pitch, Hit
 * and Diagnostics parts. It implements IMeasurement, and its ReducedAccuracy is separate from the
 * flags each part carries.
 */
namespace SyvaTro.Api.Data.Baseball
{
    using System;
    using System.Collections.Generic;

    public class Measurement : IMeasurement, IExtensibleData
    {
        public Guid Id { get; set; }

        public DateTimeOffset Time { get; set; }

        public string Kind { get; set; }

        /// <summary>
        /// Pitch
        /// </summary>
        public Pitch Pitch { get; set; }

        /// <summary>
        /// Hit
        /// </summary>
        public Hit Hit { get; set; }

        /// <summary>
        /// Ball trajectory residuals
        /// </summary>
        public Diagnostics Diagnostics { get; set; }

        public string[] ReducedAccuracy { get; set; }

        public Guid CalibrationId { get; set; }

        public IDictionary<string, object> Data { get; set; }
    }
}
