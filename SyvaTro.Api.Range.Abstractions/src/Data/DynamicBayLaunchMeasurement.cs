using System;

namespace SyvaTro.Api.Range.Abstractions.Data
{
    /// <summary>
    /// Bay status reported with a launch measurement, including occupancy and whether the bay can
    /// be claimed.
    /// </summary>
    public class DynamicBayLaunchMeasurement
    {
        /// <summary>
        /// Unique ID for the bay which the LaunchMeasurement captured in
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Unique ID for the bay which the LaunchMeasurement captured in
        /// </summary>
        public string BayId { get; set; }

        /// <summary>
        /// Name of the bay which the LaunchMeasurement captured in
        /// </summary>
        public string BayName { get; set; }

        /// <summary>
        /// Position of the bay in the facility's coordinate system in the form [x, y, z]. Units are in meters.
        /// </summary>
        public double[] BayPosition { get; set; }

        /// <summary>
        /// Position of the tee in the bay coordinate system in the form [x, y, z].  Units are in meters.
        /// </summary>
        public double[] TeePosition { get; set; }

        /// <summary>
        /// Defines if the bay is occupied or not
        /// </summary>
        public bool IsOccupied { get; set; }

        /// <summary>
        /// Defines if the bay is claimable or not
        /// </summary>
        public bool IsBayClaimable { get; set; }

        /// <summary>
        /// Timestamp for when bay status was recorded, in UTC time
        /// </summary>
        public DateTimeOffset Timestamp { get; set; }

    }
}
