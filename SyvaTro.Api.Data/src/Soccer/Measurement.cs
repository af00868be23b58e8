namespace SyvaTro.Api.Data.Soccer
{
    using System;
    using System.Collections.Generic;
    using DataQuality = SyvaTro.Api.Data.AmericanFootball.DataQuality;

    public class Measurement : IMeasurement, IExtensibleData
    {
        public Guid Id { get; set; }

        public DateTimeOffset Time { get; set; }

        public string Kind { get; set; }

        public string KickType { get; set; }

        public double? BallSpeed { get; set; }

        public double? LaunchAngle { get; set; }

        public double? LaunchDirection { get; set; }

        public double[] KickLocation { get; set; }

        public double? SpinRate { get; set; }

        public double? SpinAxis { get; set; }

        public double? MaxHeight { get; set; }

        public double? HangTime { get; set; }

        public bool PhysicalWallHit { get; set; }

        public double[] WallCrossingPosition { get; set; }

        public double[] GoalCrossingPosition { get; set; }

        public double[] LastMeasuredPosition { get; set; }

        public double[] PhysicalWallHitPosition { get; set; }

        /// <summary>
        /// G-factor is measured in Hz, and allows measuring effective drag coefficient (Cd) and lift coefficient (Cl).
        /// </summary>
        /// <value>
        /// The G-factor is measured in Hz.
        /// </value>
        public double? GFactor { get; set; }

        /// <summary>
        /// Drag coefficient based on G-factor
        /// </summary>
        /// <value>
        /// The CD.
        /// </value>
        public double Cd { get; set; }

        /// <summary>
        /// Lift coefficient based on G-factor
        /// </summary>
        /// <value>
        /// The Cl.
        /// </value>
        public double Cl { get; set; }

        public double? PullDirection { get; set; }

        public double? WallCrossingTime { get; set; }

        public double? GoalCrossingTime { get; set; }

        public double? LastMeasuredTime { get; set; }

        public double? PhysicalWallHitTime { get; set; }

        public string[] ReducedAccuracy
        {
            // Reads through DataQuality, so this is null whenever DataQuality is null; it does not
            // keep its own copy.
            get { return DataQuality?.ReducedAccuracy; }
            set
            {
                // Creates DataQuality on first write so a serializer filling ReducedAccuracy
                // before DataQuality still keeps the value.
                if (DataQuality == null)
                {
                    DataQuality = new DataQuality();
                }

                // A later assignment to DataQuality replaces the object and drops the list set
                // here.
                DataQuality.ReducedAccuracy = value;
            }
        }

        public DataQuality DataQuality { get; set; }

        public Trajectory[] BallTrajectory { get; set; }

        public IDictionary<string, object> Data { get; set; }
    }
}
