/*
 * Records one golf stroke: the club, ball and tag strings, an optional target distance, the
 * Measurement taken and extra Data.
 */
namespace SyvaTro.Api.Data.Golf
{
    using System;
    using System.Collections.Generic;

    public class Stroke : IExtensibleData
    {
        public Stroke()
        {
            // Defaults to the construction time. A caller can replace it through the public
            // setter.
            Time = DateTimeOffset.Now;
        }

        public DateTimeOffset Time { get; set; }

        public string Club { get; set; }

        public string Tag { get; set; }

        public string Ball { get; set; }

        public double? TargetDistance { get; set; }

        public Measurement Measurement { get; set; }

        public IDictionary<string, object> Data { get; set; }
    }
}
