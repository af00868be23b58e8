/*
 * Turns a measured golf stroke into input for the shared calculator's optimizers, and turns
 * calculator trajectories back into API ball-position sequences. OptimizeStroke picks the driver
 * path or the general path by club type. It builds the matching input object, fills it from
 * whichever measurement values are present, runs the optimizer through Instance, and wraps the
 * result in an OptimizationOutput. The input and the native output are both disposed by using
 * blocks, so everything needed must be taken out of them before those blocks end. The trajectory
 * converters build BallPositions lists from calculator point vectors and label each list by phase.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SyvaTro.Api.Measures.Units;
using SyvaTro.SharedCalculator;
using SyvaTro.SharedCalculator.Golf;
using SyvaTro.SharedCalculator.std;

namespace SyvaTro.Api.Measures.Golf.SharedCalculator
{
    public static class OptimizerExtensions
    {
        /// <summary>
        /// A null measurement throws ArgumentNullException before any native object is created. A
        /// null clubConfiguration falls back to ClubExtensions.DefaultClubConfiguration for the
        /// given club. The driver path ignores ballType, trajectoryType and fullSwing, and the
        /// general path ignores optimizationType and surfaceHardness.
        /// </summary>
        public static OptimizationOutput OptimizeStroke(
            this IMeasurement measurement,
            ClubType clubType,
            BallType ballType = BallType.TMB30,
            TrajectoryType trajectoryType = TrajectoryType.Skilled,
            DriverOptimizationType optimizationType = DriverOptimizationType.Optimum,
            bool fullSwing = true,
            ClubConfiguration clubConfiguration = null,
            double altitude = 20,
            double humidity = 0.75,
            double temperature = 20,
            SurfaceHardness surfaceHardness = SurfaceHardness.Soft)
        {
            if (measurement == null)
            {
                throw new ArgumentNullException(nameof(measurement));
            }

            // Drivers use their own input type, which also carries attack angle and surface
            // hardness. The return inside this branch means the general path below runs only for
            // other clubs.
            if (clubType == ClubType.Driver)
            {
                // Driver optimizer
                var driverOptimizationInput = new DriverOptimizationInput
                {
                    Altitude = altitude,
                    Humidity = humidity,
                    Temperature = temperature,
                    OptimizationType = optimizationType,
                    SurfaceHardeness = surfaceHardness,
                    ClubConfiguration = clubConfiguration ?? ClubExtensions.DefaultClubConfiguration(clubType)
                };
                // The using block disposes the input after the optimizer returns, and also when
                // UpdateMeasurement or the optimizer throws.
                using (driverOptimizationInput)
                {
                    // Only values present in the measurement are written; absent ones keep
                    // whatever the input object already holds.
                    driverOptimizationInput.UpdateMeasurement(measurement);
                    // The native output is disposed as soon as the OptimizationOutput constructor
                    // returns, so that wrapper must copy what it needs rather than keep a
                    // reference to output.
                    using (var output = Instance.DriverOptimizeStroke(driverOptimizationInput))
                    {
                        return new OptimizationOutput(output);
                    }
                }
            }

            // Other clubs optimizer
            var input = new OptimizationInput
            {
                TrajectoryType = trajectoryType,
                BallType = ballType,
                ClubType = clubType,
                Altitude = altitude,
                Humidity = humidity,
                Temperature = temperature,
                FullSwing = fullSwing,
                ClubConfiguration = clubConfiguration ?? ClubExtensions.DefaultClubConfiguration(clubType)
            };
            using (input)
            {
                input.UpdateMeasurement(measurement);
                // Only the general path sets handedness; the driver input never receives dexterity
                // from the measurement.
                input.UpdateDexterity(measurement);
                using (var output = Instance.OptimizeStroke(input))
                {
                    return new OptimizationOutput(output);
                }
            }
        }

        /// <summary>
        /// Prepare the OptimizationInput from information in a Measurement.
        /// </summary>
        private static void UpdateMeasurement(this OptimizationInput input, IMeasurement measurement)
        {
            // Each measurement value is a nullable unit quantity, and .Value.Value first unwraps
            // the nullable and then takes the raw number. Eight fields are copied here; attack
            // angle is not among them.
            if (measurement.Carry.HasValue)
            {
                input.Carry = measurement.Carry.Value.Value;
            }

            if (measurement.Total.HasValue)
            {
                input.Total = measurement.Total.Value.Value;
            }

            if (measurement.BallSpeed.HasValue)
            {
                input.BallSpeed = measurement.BallSpeed.Value.Value;
            }

            if (measurement.ClubSpeed.HasValue)
            {
                input.ClubSpeed = measurement.ClubSpeed.Value.Value;
            }

            if (measurement.LaunchAngle.HasValue)
            {
                input.LaunchAngle = measurement.LaunchAngle.Value.Value;
            }

            if (measurement.MaxHeight.HasValue)
            {
                input.MaxHeight = measurement.MaxHeight.Value.Value;
            }

            if (measurement.SpinLoft.HasValue)
            {
                input.SpinLoft = measurement.SpinLoft.Value.Value;
            }

            if (measurement.SpinRate.HasValue)
            {
                input.SpinRate = measurement.SpinRate.Value.Value;
            }
        }

        /// <summary>
        /// Prepare the DriverOptimizationInput from information in a Measurement.
        /// </summary>
        private static void UpdateMeasurement(this DriverOptimizationInput input, IMeasurement measurement)
        {
            // This is the same copy as the OptimizationInput overload, with AttackAngle added, for
            // nine fields in all. The two input types are distinct, so the copying is written once
            // per type.
            if (measurement.AttackAngle.HasValue)
            {
                input.AttackAngle = measurement.AttackAngle.Value.Value;
            }

            if (measurement.Carry.HasValue)
            {
                input.Carry = measurement.Carry.Value.Value;
            }

            if (measurement.Total.HasValue)
            {
                input.Total = measurement.Total.Value.Value;
            }

            if (measurement.BallSpeed.HasValue)
            {
                input.BallSpeed = measurement.BallSpeed.Value.Value;
            }

            if (measurement.ClubSpeed.HasValue)
            {
                input.ClubSpeed = measurement.ClubSpeed.Value.Value;
            }

            if (measurement.LaunchAngle.HasValue)
            {
                input.LaunchAngle = measurement.LaunchAngle.Value.Value;
            }

            if (measurement.MaxHeight.HasValue)
            {
                input.MaxHeight = measurement.MaxHeight.Value.Value;
            }

            if (measurement.SpinLoft.HasValue)
            {
                input.SpinLoft = measurement.SpinLoft.Value.Value;
            }

            if (measurement.SpinRate.HasValue)
            {
                input.SpinRate = measurement.SpinRate.Value.Value;
            }
        }

        /// <summary>
        /// Update the players dexterity (handedness) from a measurement.
        /// </summary>
        private static void UpdateDexterity(this OptimizationInput input, IMeasurement measurement)
        {
            // The match ignores case through ToLower, so "RIGHT" maps to Dexterity.Right. A null
            // measurement, a null dexterity or any other string such as "ambi" hits no case, which
            // leaves Dexterity unchanged.
            switch (measurement?.PlayerDexterity?.ToLower())
            {
                case "right":
                    input.Dexterity = Dexterity.Right;
                    break;
                case "left":
                    input.Dexterity = Dexterity.Left;
                    break;
            }
        }

    }

    public static class SharedCalculatorExtensions
    {
        /// <summary>
        /// Each inner vector becomes one labeled phase. A null or empty outer vector yields an
        /// empty result rather than null.
        /// </summary>
        public static IEnumerable<BallPositions> ToBallPositions(this TrajectoryBallPositionVectorVector trajectory)
        {
            if (trajectory == null)
                return Array.Empty<BallPositions>();

            var count = trajectory.Count;
            if (count == 0)
                return Array.Empty<BallPositions>();

            // Only the first phase is labeled Flight; the labels for later phases are set at the
            // end of each pass.
            var kind = "Flight";
            List<BallPositions> ballPositions = new List<Api.Measures.BallPositions>();
            for (var ix = 0; ix < count; ix++)
            {
                var flight = trajectory[ix];

                var positionCount = flight.Count;

                var groundSets = new List<BallPosition>();

                for (var iy = 0; iy < positionCount; iy++)
                {
                    var bp = flight[iy];
                    // X, Y and Z are tagged as meters, while time and spin rate are passed through
                    // unconverted.
                    var pos = new Vector3D<Length, Meters>(bp.X /* meters */, bp.Y, bp.Z);
                    groundSets.Add(
                        new BallPosition(
                            time: bp.Time /* seconds */,
                            position: pos,
                            spinRate: bp.SpinRate /* rpm */
                        ));
                }

                ballPositions.Add(new Api.Measures.BallPositions(groundSets) { Kind = kind });

                // After each phase, the label for the next one is Roll if that next phase is the
                // last, and Bounce otherwise. With count 4 the labels are Flight, Bounce, Bounce,
                // Roll. With count 2 they are Flight, Roll, and with count 1 there is just Flight.
                kind = count == ix + 2 ? "Roll" : "Bounce";
            }

            return ballPositions;
        }

        /// <summary>
        /// All points go into a single Flight sequence. An empty vector still yields one sequence
        /// with no points, whereas the outer-vector overload returns an empty result for an empty
        /// input.
        /// </summary>
        public static IEnumerable<BallPositions> ToBallPositions(this TrajectoryBallPositionVector trajectory)
        {
            if (trajectory == null)
                return Array.Empty<BallPositions>();

            var ret = new List<BallPositions>();

            var positionCount = trajectory.Count;

            var groundSets = new List<BallPosition>();

            for (var i = 0; i < positionCount; i++)
            {
                var bp = trajectory[i];

                var pos = new Vector3D<Length, Meters>(bp.X /* meters */, bp.Y, bp.Z);
                groundSets.Add(new BallPosition(bp.Time /* seconds */, pos, spinRate: bp.SpinRate /* rpm */));
            }

            ret.Add(new BallPositions(groundSets) { Kind = "Flight" });
            return ret;
        }
    }
}
