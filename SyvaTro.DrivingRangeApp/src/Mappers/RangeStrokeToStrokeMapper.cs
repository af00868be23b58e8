/*
 * Translates service strokes into app Stroke objects, and service measurements into
 * BaseMeasurement objects, by wrapping each raw number in a typed measure with its unit. A stroke
 * maps its id, bay, club, positions and player, while measurements are mapped by a separate call.
 * A Stroke built here therefore carries no measurement. Optional numbers become null measures,
 * whereas arrays such as ball velocity and trajectory intervals are read by fixed index, so those
 * arrays must have the expected lengths.
 */
namespace SyvaTro.DrivingRangeApp.Mappers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using SyvaTro.Api.Measures;
    using SyvaTro.Api.Measures.Golf;
    using SyvaTro.Api.Measures.Units;
    using SyvaTro.Api.Range.Abstractions.Data;
    using SyvaTro.Api.Range.Gql;

    /// <summary>
    /// Converts service strokes and their measurements into app models, keeping the service's
    /// metric units: metres, metres per second, degrees, rpm and seconds.
    /// </summary>
    public static class RangeStrokeToStrokeMapper
    {
        /// <summary>
        /// A null sequence throws from Select. One stroke that fails to map makes the whole call
        /// throw, and no partial list is returned.
        /// </summary>
        public static IEnumerable<Stroke> MapToStroke(IEnumerable<RangeStroke> rangeStrokes)
        {
            // ToList makes the mapping happen once, right away. A bad stroke therefore throws
            // here, not later during enumeration, and repeated enumeration does not map again.
            return rangeStrokes.Select(MapToStroke).ToList();
        }

        public static Stroke MapToStroke(RangeStroke rangeStroke)
        {
            // Player is always set, because MapToPlayer builds an object even when the stroke has
            // no player.
            var stroke = new Stroke
            {
                Id = new Guid(rangeStroke.dbId),
                BayName = rangeStroke.bayName,
                Club = rangeStroke.club,
                BayPosition = rangeStroke.bayPosition.Select(Convert.ToDouble).ToArray(),
                TeePosition = rangeStroke.teePosition.Select(Convert.ToDouble).ToArray(),
                Player = MapToPlayer(rangeStroke.player)
            };

            return stroke;
        }

        /// <summary>
        /// A null measurement gives an object with every optional measure null, a zero velocity and
        /// DateTime.MinValue as its time, not an exception.
        /// </summary>
        public static BaseMeasurement MapToMeasurement(RangeStrokeMeasurement? rangeStrokeMeasurement)
        {
            // Id is a new random Guid on each call, so mapping the same service measurement twice
            // gives two different ids. Ball velocity is read as indices 0, 1 and 2 in x, y, z
            // order. Time is parsed with DateTime.Parse using the current culture, so a non-null
            // measurement needs a parseable time string. Kind is copied as is. Each present
            // trajectory is mapped with MapToBallTrajectory.
            return new BaseMeasurement
            {
                Id = Guid.NewGuid(),
                BallSpeed = rangeStrokeMeasurement?.ballSpeed == null ? null : new Measure<Speed, MetersPerSecond>((double)rangeStrokeMeasurement.ballSpeed),
                BallSpin = rangeStrokeMeasurement?.ballSpin == null ? null : new Measure<RotationalSpeed, RevolutionsPerMinute>((double)rangeStrokeMeasurement.ballSpin),
                BallTrajectory = rangeStrokeMeasurement?.ballTrajectory?.Select(MapToBallTrajectory).ToArray(),
                BallVelocity = rangeStrokeMeasurement?.ballVelocity == null
                        ? Vector3D<Speed, MetersPerSecond>.Zero
                        : new Vector3D<Speed, MetersPerSecond>(
                            new Measure<Speed, MetersPerSecond>((double)rangeStrokeMeasurement.ballVelocity[0]),
                            new Measure<Speed, MetersPerSecond>((double)rangeStrokeMeasurement.ballVelocity[1]),
                            new Measure<Speed, MetersPerSecond>((double)rangeStrokeMeasurement.ballVelocity[2])),
                Carry = rangeStrokeMeasurement?.carry == null ? null : new Measure<Length, Meters>((double)rangeStrokeMeasurement.carry),
                CarryActual = rangeStrokeMeasurement?.carryActual == null ? null : new Measure<Length, Meters>((double)rangeStrokeMeasurement.carryActual),
                CarrySide = rangeStrokeMeasurement?.carrySide == null ? null : new Measure<Length, Meters>((double)rangeStrokeMeasurement.carrySide),
                CarrySideActual = rangeStrokeMeasurement?.carrySideActual == null ? null : new Measure<Length, Meters>((double)rangeStrokeMeasurement.carrySideActual),
                Kind = rangeStrokeMeasurement?.kind,
                LandingAngle = rangeStrokeMeasurement?.landingAngle == null ? null : new Measure<Angle, Degrees>((double)rangeStrokeMeasurement.landingAngle),
                LastData = rangeStrokeMeasurement?.lastData == null ? null : new Measure<Length, Meters>((double)rangeStrokeMeasurement.lastData),
                LaunchAngle = rangeStrokeMeasurement?.launchAngle == null ? null : new Measure<Angle, Degrees>((double)rangeStrokeMeasurement.launchAngle),
                LaunchDirection = rangeStrokeMeasurement?.launchDirection == null ? null : new Measure<Angle, Degrees>((double)rangeStrokeMeasurement.launchDirection),
                MaxHeight = rangeStrokeMeasurement?.maxHeight == null ? null : new Measure<Length, Meters>((double)rangeStrokeMeasurement.maxHeight),
                ReducedAccuracy = rangeStrokeMeasurement?.reducedAccuracy?.ToArray(),
                Time = rangeStrokeMeasurement == null ? DateTime.MinValue : DateTime.Parse(rangeStrokeMeasurement.time),
                Total = rangeStrokeMeasurement?.total == null ? null : new Measure<Length, Meters>((double)rangeStrokeMeasurement.total),
                TotalSide = rangeStrokeMeasurement?.totalSide == null ? null : new Measure<Length, Meters>((double)rangeStrokeMeasurement.totalSide),
                TargetDistance = rangeStrokeMeasurement?.targetDistance == null ? null : new Measure<Length, Meters>((double)rangeStrokeMeasurement.targetDistance),
            };
        }

        /// <summary>
        /// Every fit array and time interval is required here; only spinRateFit may be null. Each
        /// interval array needs at least two entries, start then end.
        /// </summary>
        private static BallTrajectory MapToBallTrajectory(StrokeTrajectory strokeTrajectory)
        {
            var kind = strokeTrajectory.kind;
            // Each coefficient list is copied in order into a fit of metres. A null list throws
            // here.
            var xFit = new PolynomialFit<Length, Meters>(strokeTrajectory.xFit.Select(Convert.ToDouble).ToArray());
            var yFit = new PolynomialFit<Length, Meters>(strokeTrajectory.yFit.Select(Convert.ToDouble).ToArray());
            var zFit = new PolynomialFit<Length, Meters>(strokeTrajectory.zFit.Select(Convert.ToDouble).ToArray());

            // Index 0 is the start and index 1 is the end; any further entries are ignored.
            var timeInterval = new Interval<Time, Seconds>(
                new Measure<Time, Seconds>((double)strokeTrajectory.timeInterval[0]),
                new Measure<Time, Seconds>((double)strokeTrajectory.timeInterval[1]));

            var timeIntervalActual = new Interval<Time, Seconds>(
                new Measure<Time, Seconds>((double)strokeTrajectory.timeIntervalActual[0]),
                new Measure<Time, Seconds>((double)strokeTrajectory.timeIntervalActual[1]));

            var measuredTimeInterval = new Interval<Time, Seconds>(
                new Measure<Time, Seconds>((double)strokeTrajectory.measuredTimeInterval[0]),
                new Measure<Time, Seconds>((double)strokeTrajectory.measuredTimeInterval[1]));

            var validTimeInterval = new Interval<Time, Seconds>(
                new Measure<Time, Seconds>((double)strokeTrajectory.validTimeInterval[0]),
                new Measure<Time, Seconds>((double)strokeTrajectory.validTimeInterval[1]));

            // The cast gives the conditional a nullable type, so null can be one of its branches.
            var spinRateFit = strokeTrajectory.spinRateFit == null
                ? (PolynomialFit<RotationalSpeed, RevolutionsPerMinute>?)null
                : new PolynomialFit<RotationalSpeed, RevolutionsPerMinute>(
                    strokeTrajectory.spinRateFit.Select(Convert.ToDouble).ToArray());

            // The constructor takes its arguments by position, so the four intervals must keep
            // this order: time, actual, measured, valid.
            return new BallTrajectory(kind, xFit, yFit, zFit, timeInterval, timeIntervalActual, measuredTimeInterval, validTimeInterval, spinRateFit);
        }

        /// <summary>
        /// Never returns null: a missing player gives a Player whose Id and Name are both null.
        /// </summary>
        private static Player MapToPlayer(TrackerMessagePlayer? trackerMessagePlayer)
        {
            var player = new Player
            {
                Id = trackerMessagePlayer?.id,
                Name = trackerMessagePlayer?.name
            };
            return player;
        }
    }
}
