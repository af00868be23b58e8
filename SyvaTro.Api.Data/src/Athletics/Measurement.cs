namespace SyvaTro.Api.Data.Athletics
{
    using System;
    using System.Collections.Generic;

    public class Measurement : IMeasurement, IExtensibleData
    {
        public Guid Id { get; set; }

        public DateTimeOffset Time { get; set; }

        public string Kind { get; set; }

        /// <summary>
        /// Units are not declared on these fields.
        /// </summary>
        public double? LaunchDirection { get; set; }

        public double? LaunchAngle { get; set; }

        public double? ReleaseSpeed { get; set; }

        public double? ReleaseHeight { get; set; }

        /// <summary>
        /// Sector angle is stored on its own, apart from LaunchDirection.
        /// </summary>
        public double? SectorAngle { get; set; }

        public double? MaxHeight { get; set; }

        public double? Distance { get; set; }

        public double? Side { get; set; }

        public double? HangTime { get; set; }

        /// <summary>
        /// Horizontal distance in m that separates SyvaTro 4 and the ball at the time of detection.
        /// TM4 is located at the back of the tee mat, presumably 61 cm behind the center front edge.
        /// If no shot data is detected, the parameter Lastdata returns the value 0.
        /// </summary>
        public double? LastData { get; set; }

        /// <summary>
        /// Plain storage, unlike the Soccer and American football types, which route through
        /// DataQuality.
        /// </summary>
        public string[] ReducedAccuracy { get; set; }

        /// <summary>
        /// An ordered list of server calculated trajectory master points [time, x, y, z] which represents the flight path of the ball 
        /// </summary>
        public Trajectory[] BallTrajectory { get; set; }

        public IDictionary<string, object> Data { get; set; }
    }
}
