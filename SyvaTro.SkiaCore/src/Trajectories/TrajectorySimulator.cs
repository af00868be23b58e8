/*
 * Produces a sample golf measurement: it reads a stored measurement for a shot type through
 * MeasurementReader and gives it a new id. The second overload also moves the measurement's ball
 * trajectory to a start point and direction.
 */
using System.Collections.Immutable;
using SyvaTro.Api.Measures;
using SyvaTro.Api.Measures.Golf;
using SyvaTro.SkiaCore.Helper;

namespace SyvaTro.SkiaCore.Trajectories
{
    public class TrajectorySimulator
    {
        private MeasurementReader _measurementReader;
        
        public TrajectorySimulator()
        {
            _measurementReader = new MeasurementReader();
        }

        public Measurement GetSimulatedMeasurementWithBallTrajectory(Helper.ShotType shotType)
        {
            var measurement = _measurementReader.ReadMeasurement(shotType);
            // A new Guid on every call, so repeated reads of the same shot type yield measurements
            // with distinct ids.
            measurement.Id = System.Guid.NewGuid();

            return measurement;
        }

        public Measurement GetSimulatedMeasurementWithBallTrajectory(double[] startPosition = null, double[] direction = null, Helper.ShotType shotType = Helper.ShotType.Intermediate)
        {
            // Missing arguments default to the origin and to a direction of 250 along X.
            var tee = startPosition == null ? new double[] { 0, 0, 0 } : startPosition;
            var dir = direction == null ? new double[] { 250, 0, 0 } : direction;

            var measurement = GetSimulatedMeasurementWithBallTrajectory(shotType);
            if (measurement == null) return null;

            // A measurement with no trajectory to convert gives null, the same result as a missing
            // measurement.
            if (measurement.BallTrajectory == null) return null;
            
            measurement.BallTrajectory = measurement.BallTrajectory.ConvertTrajectory(tee, dir);
            return measurement;
        }
    }
}
