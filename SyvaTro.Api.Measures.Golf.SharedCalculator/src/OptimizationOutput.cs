/*
 * Wraps a calculator optimization result as read-only levels, limits and three measurements. Both
 * constructors copy the same nine level values. They build Measurement, MeasurementLower and
 * MeasurementUpper from the matching plain, Lower and Upper fields of the result's landing data,
 * launch data and trajectories. The constructors differ only in their source type and in that the
 * second also copies attack angles. Being internal, they can be called only from this assembly,
 * and no value changes after construction.
 */
#region

using System.Linq;
using SyvaTro.Api.Measures.Golf.SharedCalculator;
using SyvaTro.SharedCalculator;
using SyvaTro.SharedCalculator.Golf;

#endregion

namespace SyvaTro.Api.Measures.Golf.SharedCalculator
{
    public class OptimizationOutput
    {
        /// <summary>
        /// This DriverOptimizationOutput form leaves AttackAngle unset on all three measurements,
        /// so each keeps Measurement's initial value for it.
        /// </summary>
        internal OptimizationOutput(DriverOptimizationOutput output)
        {
            OptimizationLevel = output.OptimizationLevel;
            OptimizationLevelLimit1 = output.OptimizationLevelLimit1;
            OptimizationLevelLimit2 = output.OptimizationLevelLimit2;
            DistanceLevel = output.DistanceLevel;
            DistanceLevelLimit1 = output.DistanceLevelLimit1;
            DistanceLevelLimit2 = output.DistanceLevelLimit2;
            HeightLevel = output.HeightLevel;
            HeightLevelLimit1 = output.HeightLevelLimit1;
            HeightLevelLimit2 = output.HeightLevelLimit2;
            // MaxHeight takes LandingData.Height rather than a launch value. Each trajectory is
            // converted and copied to an array here, so the positions are fixed at construction.
            Measurement = new Measurement
            {
                Carry = output.LandingData.Carry,
                Total = output.LandingData.Total,
                MaxHeight = output.LandingData.Height,
                BallSpeed = output.LaunchData.BallSpeed,
                LaunchAngle = output.LaunchData.LaunchAngle,
                SpinRate = output.LaunchData.SpinRate,
                SpinLoft = output.LaunchData.SpinLoft,
                BallPositions = output.Trajectory.ToBallPositions().ToArray(),
            };
            // Same mapping as Measurement, field by field from the Lower-suffixed values, for
            // example Carry from CarryLower and BallPositions from TrajectoryLower.
            MeasurementLower = new Measurement
            {
                Carry = output.LandingData.CarryLower,
                Total = output.LandingData.TotalLower,
                MaxHeight = output.LandingData.HeightLower,
                BallSpeed = output.LaunchData.BallSpeedLower,
                LaunchAngle = output.LaunchData.LaunchAngleLower,
                SpinRate = output.LaunchData.SpinRateLower,
                SpinLoft = output.LaunchData.SpinLoftLower,
                BallPositions = output.TrajectoryLower.ToBallPositions().ToArray(),
            };
            // Mirrors the Lower mapping with Upper-suffixed values. A field added to one of the
            // three measurements must be added to the other two to keep them alike.
            MeasurementUpper = new Measurement
            {
                Carry = output.LandingData.CarryUpper,
                Total = output.LandingData.TotalUpper,
                MaxHeight = output.LandingData.HeightUpper,
                BallSpeed = output.LaunchData.BallSpeedUpper,
                LaunchAngle = output.LaunchData.LaunchAngleUpper,
                SpinRate = output.LaunchData.SpinRateUpper,
                SpinLoft = output.LaunchData.SpinLoftUpper,
                BallPositions = output.TrajectoryUpper.ToBallPositions().ToArray(),
            };
        }
        
        /// <summary>
        /// The fully qualified name is needed because inside this namespace the plain name
        /// OptimizationOutput refers to this wrapper class itself.
        /// </summary>
        internal OptimizationOutput(SyvaTro.SharedCalculator.Golf.OptimizationOutput output)
        {
            OptimizationLevel = output.OptimizationLevel;
            OptimizationLevelLimit1 = output.OptimizationLevelLimit1;
            OptimizationLevelLimit2 = output.OptimizationLevelLimit2;
            DistanceLevel = output.DistanceLevel;
            DistanceLevelLimit1 = output.DistanceLevelLimit1;
            DistanceLevelLimit2 = output.DistanceLevelLimit2;
            HeightLevel = output.HeightLevel;
            HeightLevelLimit1 = output.HeightLevelLimit1;
            HeightLevelLimit2 = output.HeightLevelLimit2;
            // Only this constructor copies AttackAngle, taking AttackAngle, AttackAngleLower and
            // AttackAngleUpper for the three measurements.
            Measurement = new Measurement
            {
                Carry = output.LandingData.Carry,
                Total = output.LandingData.Total,
                MaxHeight = output.LandingData.Height,
                BallSpeed = output.LaunchData.BallSpeed,
                LaunchAngle = output.LaunchData.LaunchAngle,
                SpinRate = output.LaunchData.SpinRate,
                AttackAngle = output.LaunchData.AttackAngle,
                SpinLoft = output.LaunchData.SpinLoft,
                BallPositions = output.Trajectory.ToBallPositions().ToArray(),
            };
            MeasurementLower = new Measurement
            {
                Carry = output.LandingData.CarryLower,
                Total = output.LandingData.TotalLower,
                MaxHeight = output.LandingData.HeightLower,
                BallSpeed = output.LaunchData.BallSpeedLower,
                LaunchAngle = output.LaunchData.LaunchAngleLower,
                SpinRate = output.LaunchData.SpinRateLower,
                AttackAngle = output.LaunchData.AttackAngleLower,
                SpinLoft = output.LaunchData.SpinLoftLower,
                BallPositions = output.TrajectoryLower.ToBallPositions().ToArray(),
            };
            MeasurementUpper = new Measurement
            {
                Carry = output.LandingData.CarryUpper,
                Total = output.LandingData.TotalUpper,
                MaxHeight = output.LandingData.HeightUpper,
                BallSpeed = output.LaunchData.BallSpeedUpper,
                LaunchAngle = output.LaunchData.LaunchAngleUpper,
                SpinRate = output.LaunchData.SpinRateUpper,
                AttackAngle = output.LaunchData.AttackAngleUpper,
                SpinLoft = output.LaunchData.SpinLoftUpper,
                BallPositions = output.TrajectoryUpper.ToBallPositions().ToArray(),
            };
        }
        
        /// <summary>
        /// Each level and its two limits are copied as given. Nothing here checks that a level lies
        /// between its limits or that Limit1 is below Limit2.
        /// </summary>
        public double OptimizationLevel {get;}

        public double OptimizationLevelLimit1 {get; }

        public double OptimizationLevelLimit2 {get; }

        public double DistanceLevel {get; }
        
        public double DistanceLevelLimit1 {get; }
       
        public double DistanceLevelLimit2 {get; }

        public double HeightLevel {get; }
        
        public double HeightLevelLimit1 {get; }

        public double HeightLevelLimit2 {get; }

        /// <summary>
        /// Exposed as IMeasurement but always a Measurement built by one of the constructors. The
        /// property is get-only, so the reference cannot be replaced after construction.
        /// </summary>
        public IMeasurement Measurement {get; }

        public IMeasurement MeasurementLower {get; }

        public IMeasurement MeasurementUpper {get; }
    }
}
