/*
 * Pairs a parsed bay launch measurement with its raw message text and receive time.
 */
using System;

namespace SyvaTro.Api.Range.Abstractions.Data
{
    public class DynamicBayLaunchMeasurementMessage
    {
        public DateTimeOffset ReceiveTime { get; set; }
        public DynamicBayLaunchMeasurement LaunchMeasurement { get; set; }
        public string RawMessage { get; set; }
    }
}
