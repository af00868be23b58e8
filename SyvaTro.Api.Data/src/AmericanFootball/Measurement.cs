namespace SyvaTro.Api.Data.AmericanFootball
{
    using System;
    using System.Collections.Generic;

    public class Measurement : IMeasurement, IExtensibleData
    {
        public Guid Id { get; set; }

        public DateTimeOffset Time { get; set; }

        public string Kind { get; set; }

        public string KickType { get; set; }

        public double? BallSpeed { get; set; }

        /// <summary>
        /// In degrees, this is the angle from the hitpoint to the MaxHeight point.
        /// </summary>
        public double? LaunchAngle { get; set; }

        /// <summary>
        /// In degrees, this is the angle from the hitpoint to the MaxHeight point.
        /// </summary>
        public double? LaunchDirection { get; set; }

        /// <summary>
        /// Reference and relative values are stored as given; nothing here derives one from the
        /// other.
        /// </summary>
        public double? LaunchDirectionReference { get; set; }

        public double? LaunchDirectionRelative { get; set; }

        public double? MaxHeight { get; set; }

        public double[] MaxHeightPosition { get; set; }

        public double? Carry { get; set; }

        public double? Length { get; set; }

        public double? LengthSide { get; set; }

        public double? HangTime { get; set; }

        public double? ClearanceHeight { get; set; }

        public double? ClearanceSide { get; set; }

        /// <summary>
        /// Nullable, so unknown differs from false.
        /// </summary>
        public bool? FieldGoalIsGood { get; set; }

        /// <summary>
        /// If hitting the field goal plane this will equal length. Otherwise it is the extrapolated range value.
        /// </summary>
        public double? ProjectedFieldGoalRange { get; set; }

        public double? ProjectedAdditionalFieldGoalRange { get; set; }

        public double? ProjectedFieldGoalPlaneCrossingSide { get; set; }

        /// <summary>
        /// Meters shifted left on the field goal plane.
        /// </summary>
        public double? Movement { get; set; }

        public double[] FieldGoalPosition { get; set; }

        public double? FieldGoalTime { get; set; }

        public bool? FieldGoalHitPost { get; set; }

        public double? SpinRate { get; set; }

        public double? WallCrossingHeight { get; set; }

        /// <summary>
        /// Non-nullable; it is false unless a value is set.
        /// </summary>
        public bool IsTimeOfImpactExtrapolated { get; set; }

        public double? AttemptDistance { get; set; }

        /// <summary>
        /// If FieldGoalIsGood == true, then since the ball goes through the Endzone, IsThroughEndzone == true.
        /// </summary>
        public bool? ThroughEndZone { get; set; }

        /// <summary>
        /// If less than 1.7 m from Field Goal plane, then the extrapolation of range to plane accuracy will be affected.
        /// Also, when a kick goes through the end zone sometimes tracking stops right before the FG plane due to nets.
        /// </summary>
        public bool? IsFieldGoalShortOfFieldGoalPlane { get; set; }

        public bool? OutOfBounds { get; set; }

        public double[] LandingPosition { get; set; }

        public RadarInfo[] Radars { get; set; }

        /// <summary>
        /// Default 0 when unset.
        /// </summary>
        public int ConfirmRadarId { get; set; }

        public string[] ReducedAccuracy
        {
            // Null whenever DataQuality is null.
            get { return DataQuality?.ReducedAccuracy; }
            set
            {
                // Created on first write so the value is kept whatever order a serializer sets
                // properties.
                if (DataQuality == null)
                {
                    DataQuality = new DataQuality();
                }

                // Replacing DataQuality later drops this list.
                DataQuality.ReducedAccuracy = value;
            }
        }

        public DataQuality DataQuality { get; set; }

        public Trajectory[] BallTrajectory { get; set; }

        public IDictionary<string, object> Data { get; set; }
    }
}
