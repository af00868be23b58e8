namespace SyvaTro.Api.Data.Golf
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class Measurement : IMeasurement, IExtensibleData
    {
        public Guid Id { get; set; }

        public DateTimeOffset Time { get; set; }

        public string Kind { get; set; }


        /// <summary>
        /// Unit attributes give the unit of each value.
        /// </summary>
        [Unit("m")]
        public double[] TeePosition { get; set; }

        [Unit("m")]
        public double[] TargetPosition { get; set; }

        public string PlayerDexterity { get; set; }

        [Unit("s")]
        public double? BackswingTime { get; set; }

        [Unit("s")]
        public double? ForwardswingTime { get; set; }

        /// <summary>
        /// Empty unit marks a ratio with no unit.
        /// </summary>
        [Unit("")]
        public double? Tempo { get; set; }

        [Unit("m")]
        public double? StrokeLength { get; set; }

        [Unit("deg")]
        public double? DynamicLie { get; set; }

        [Unit("m")]
        public double? ImpactOffset { get; set; }

        [Unit("m")]
        public double? ImpactHeight { get; set; }

        [Unit("m")]
        public double? SkidDistance { get; set; }

        /// <summary>
        /// Percentage of time in seconds from landing to 1.33 m/s that the ball spends before it starts rolling.
        /// </summary>
        [Unit("%")]
        public double? RollPercentage { get; set; }

        [Unit("m/s")]
        public double? RollSpeed { get; set; }

        [Unit("%")]
        public double? SpeedDrop { get; set; }

        [Unit("m/s^2")]
        public double? RollDeceleration { get; set; }

        /// <summary>
        /// The distance where the ball comes to a full stop if the slope was ignored
        /// </summary>
        [Unit("m")]
        public double? EffectiveStimp { get; set; }

        /// <summary>
        /// The distance where the ball comes to a full stop if the slope was ignored
        /// </summary>
        [Unit("m")]
        public double? FlatStimp { get; set; }

        /// <summary>
        /// The difference between the effective stimp and the flat stimp
        /// </summary>
        [Unit("m")]
        public double? Break { get; set; }

        [Unit("")]
        public double? Bounces { get; set; }

        [Unit("m")]
        public double? EntrySpeedDistance { get; set; }

        /// <summary>
        /// Terrain elevation in meters at Carry Distance on target line
        /// </summary>
        [Unit("m")]
        public double? Elevation { get; set; }

        /// <summary>
        /// Side slope percentage at the position on the target line where the ball came to a full stop because of the slope 
        /// </summary>
        [Unit("%")]
        public double? SlopePercentageSide { get; set; }

        /// <summary>
        /// Rise slope percentage at the position on the target line where the ball came to a full stop because of the slope 
        /// </summary>
        [Unit("%")]
        public double? SlopePercentageRise { get; set; }

        [Unit("deg")]
        public double? AttackAngle { get; set; }

        [Unit("deg")]
        public double? LaunchDirection { get; set; }

        [Unit("m/s")]
        public double? BallSpeed { get; set; }

        /// <summary>
        /// Club path direction at impact in the horizontal plane
        /// </summary>
        [Unit("deg")]
        public double? ClubPath { get; set; }

        /// <summary>
        /// Club head speed (CHS) at impact, based on location three frames before and three frames after impact
        /// </summary>
        [Unit("m/s")]
        public double? ClubSpeed { get; set; }

        [Unit("deg")]
        public double? DynamicLoft { get; set; }

        /// <summary>
        /// Club face angle at impact (relative to 90deg to the target line)
        /// </summary>
        [Unit("deg")]
        public double? FaceAngle { get; set; }

        /// <summary>
        /// Face angle in relation to the club path.
        /// </summary>
        [Unit("deg")]
        public double? FaceToPath { get; set; }

        [Unit("deg")]
        public double? LaunchAngle { get; set; }

        /// <summary>
        /// BallSpeed divided by ClubSpeed, gives an estimate of the club face efficiency.
        /// </summary>
        [Unit("")]
        public double? SmashFactor { get; set; }

        [Unit("deg")]
        public double? SpinAxis { get; set; }

        [Unit("deg")]
        public double? SpinLoft { get; set; }

        [Unit("rpm")]
        public double? SpinRate { get; set; }

        [Unit("deg")]
        public double? SwingDirection { get; set; }


        [Unit("deg")]
        public double? SwingPlane { get; set; }

        [Unit("m")]
        public double? SwingRadius { get; set; }

        [Unit("deg")]
        public double? DPlaneTilt { get; set; }

        /// <summary>
        /// Distance in meters behind ball in relation to club swing
        /// </summary>
        [Unit("m")]
        public double? LowPointDistance { get; set; }

        /// <summary>
        /// Height in meters in relation to ball whe the ball passes behind or infront the ball
        /// </summary>
        [Unit("m")]
        public double? LowPointHeight { get; set; }

        /// <summary>
        /// Side in meters in relation to ball in the direction where the ball passes the lowpoint distance.
        /// </summary>
        [Unit("m")]
        public double? LowPointSide { get; set; }

        [Unit("m")]
        public double? MaxHeight { get; set; }

        [Unit("m")]
        public double? LandingHeight { get; set; }

        [Unit("m")]
        public double? Carry { get; set; }

        [Unit("m")]
        public double? Total { get; set; }

        [Unit("m")]
        public double? CarrySide { get; set; }

        [Unit("m")]
        public double? TotalSide { get; set; }

        [Unit("m")]
        public double? Side { get; set; }

        [Unit("deg")]
        public double? LandingAngle { get; set; }

        [Unit("s")]
        public double? HangTime { get; set; }

        /// <summary>
        /// Horizontal distance in m that separates SyvaTro 4 and the ball at the time of detection.
        /// TM4 is located at the back of the tee mat, presumably 61 cm behind the center front edge.
        /// If no shot data is detected, the parameter Lastdata returns the value 0.
        /// </summary>
        [Unit("m")]
        public double? LastData { get; set; }

        [Unit("m")]
        public double? Curve { get; set; }

        public string[] ReducedAccuracy { get; set; }

        /// <summary>
        /// An ordered list of server calculated trajectory master points [time, x, y, z] which represents the flight path of the ball 
        /// </summary>
        public Trajectory[] BallTrajectory { get; set; }

        /// <summary>
        /// An ordered list of server calculated trajectory master points [time, x, y, z] which represents the flight path of the club head
        /// </summary>
        public Trajectory[] ClubTrajectory { get; set; }

        [Obsolete("Replaced by RollPercentage")]
        public double? SkidRatio
        {
            // Write-only conversion: a SkidRatio of 0.25 stores RollPercentage 0.75, and a null
            // value leaves RollPercentage null.
            set { RollPercentage = 1 - value; }
        }

        [Obsolete("Replaced by SpeedDrop")]
        public double? RollFactor
        {
            // Write-only conversion: a RollFactor of 0.4 stores SpeedDrop 0.6; reading the old
            // name is not possible.
            set { SpeedDrop = 1 - value; }
        }

        public IDictionary<string, object> Data { get; set; }
    }

    public static class MeasurementHelpers
    {
        /// <summary>
        /// Calculates the curve, based on the trajectory. Uses first and last positions in the trajectory
        /// and assumes that the first position is where the target direction begins.
        /// </summary>
        /// <param name="measurement">The measurement</param>
        /// <param name="trajectory">The list of points on the trajectory, where the first points is assumed to be on the target line.</param>
        /// <returns>The curve calculated, or null if trajectory is null or empty.</returns>
        public static double? CalculateCurve(this Measurement measurement, List<double[]> trajectory)
        {
            // Null or empty list gives null before First or Last can throw.
            if (trajectory == null || trajectory.Count == 0)
            {
                return null;
            }

            // Only the end points count; the path between them has no effect on the result.
            return CalculateCurve(measurement, trajectory.First(), trajectory.Last());
        }

        /// <summary>
        /// Calculates the curve, based on the trajectory. Uses first and last positions in the trajectory
        /// and assumes that the first position is where the target direction begins.
        /// </summary>
        /// <param name="measurement">The measurement</param>
        /// <param name="startPosition">The world position of the point where the target line begins.</param>
        /// <param name="position">The world position where the curve should be calculated</param>
        /// <returns>The curve calculated, or null if trajectory is null or empty.</returns>
        public static double? CalculateCurve(this Measurement measurement, double[] startPosition, double[] position)
        {
            // Without a launch direction there is no reference line, so no curve.
            if (measurement.LaunchDirection == null)
            {
                return null;
            }

            return CalculateCurve(measurement.LaunchDirection.Value, startPosition, position);
        }

        /// <summary>
        /// Calculates the sideways distance of a position from the line given by the launch direction.
        /// </summary>
        /// <param name="launchDirection">The launch direction</param>
        /// <param name="startPosition">The world position of the point where the target line begins.</param>
        /// <param name="position">The world position where the curve should be calculated</param>
        /// <returns>The curve calculated.</returns>
        public static double CalculateCurve(double launchDirection, double[] startPosition, double[] position)
        {
            // Degrees to radians, for example 90 becomes pi/2.
            var dir = (launchDirection / 180.0 * Math.PI);
            // Uses x and z only; the height component at index 1 is ignored, so both arrays need
            // at least three entries.
            var angle = Math.Atan2((position[2] - startPosition[2]), (position[0] - startPosition[0]));
            // Horizontal distance from start to position in the same x-z plane.
            var distance = Math.Sqrt(Math.Pow(position[0] - startPosition[0], 2) + Math.Pow(position[2] - startPosition[2], 2));
            // Signed offset from the launch line: with direction 0, a start at the origin and a
            // position at x 10, z 3, the curve is 3. The sign shows which side of the line the
            // point lies.
            var curve = distance * Math.Sin(angle - dir);
            return curve;
        }
    }
}
