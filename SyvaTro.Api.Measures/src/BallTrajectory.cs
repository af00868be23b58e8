/*
 * Turns fitted ball and club flight data into sampled point lists. BallTrajectory carries one
 * polynomial fit per axis, an optional spin-rate fit and several time windows. BallTrajectoryEx
 * evaluates those fits at evenly spaced times to produce BallPosition values. The array overload
 * wraps each trajectory's samples in a BallPositions list labelled with that trajectory's Kind.
 * ClubTrajectory carries the same per-axis fits and one time window, but nothing here samples it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using SyvaTro.Api.Measures.Units;

namespace SyvaTro.Api.Measures
{
    /// <summary>
    /// Immutable set of position fits for one flight segment, identified by Kind; Newtonsoft.Json
    /// builds it through the marked constructor, and the four later arguments may be absent.
    /// </summary>
    public readonly struct BallTrajectory
    {
        [JsonConstructor]
        public BallTrajectory(string kind, PolynomialFit<Length, Meters> xFit, PolynomialFit<Length, Meters> yFit, PolynomialFit<Length, Meters> zFit, Interval<Time, Seconds> timeInterval, Interval<Time, Seconds>? timeIntervalActual = null, Interval<Time, Seconds>? measuredTimeInterval = null, Interval<Time, Seconds>? validTimeInterval = null, PolynomialFit<RotationalSpeed, RevolutionsPerMinute>? spinRateFit = null)
        {
            Kind = kind;
            XFit = xFit;
            YFit = yFit;
            ZFit = zFit;
            SpinRateFit = spinRateFit;
            TimeInterval = timeInterval;
            TimeIntervalActual = timeIntervalActual;
            MeasuredTimeInterval = measuredTimeInterval;
            ValidTimeInterval = validTimeInterval;
        }

        public string Kind { get; }

        public PolynomialFit<Length, Meters> XFit { get; }

        public PolynomialFit<Length, Meters> YFit { get; }

        public PolynomialFit<Length, Meters> ZFit { get; }


        /// <summary>
        /// When null, sampled positions carry no spin rate.
        /// </summary>
        public PolynomialFit<RotationalSpeed, RevolutionsPerMinute>? SpinRateFit { get; }
        public Interval<Time, Seconds> TimeInterval { get; }
        /// <summary>
        /// When set, sampling runs over this window instead of TimeInterval; the measured and valid
        /// windows are only stored here.
        /// </summary>
        public Interval<Time, Seconds>? TimeIntervalActual { get; }
        public Interval<Time, Seconds>? MeasuredTimeInterval { get; }
        public Interval<Time, Seconds>? ValidTimeInterval { get; }

        /// <summary>
        /// The window is printed through Interval.ToString, for example "kind (0.1 - 0.6) Seconds".
        /// </summary>
        public override string ToString()
        {
            return Kind + " " + TimeInterval;
        }
    }

    /// <summary>
    /// A list of samples plus the Kind of the trajectory they came from; Kind stays null unless a
    /// caller sets it.
    /// </summary>
    public class BallPositions : List<BallPosition>
    {
        public BallPositions()
        {
        }

        public BallPositions(IEnumerable<BallPosition> ballPositions) : base(ballPositions)
        {
        }

        public string? Kind { get; set; }
    }

    public readonly struct BallPosition
    {
        [JsonConstructor]
        public BallPosition(Measure<Time, Seconds> time, Vector3D<Length, Meters> position, Measure<RotationalSpeed, RevolutionsPerMinute>? spinRate = null)
        {
            Time = time;
            Position = position;
            SpinRate = spinRate;
        }

        public Measure<Time, Seconds> Time { get; }
        public Vector3D<Length, Meters> Position { get; }
        public Measure<RotationalSpeed, RevolutionsPerMinute>? SpinRate { get; }
    }


    public static class BallTrajectoryEx
    {
        /// <summary>
        /// A null array gives an empty sequence. The Select is lazy, so each trajectory is sampled
        /// only when the result is enumerated.
        /// </summary>
        public static IEnumerable<BallPositions> GetBallTrajectory(this BallTrajectory[] trajectories, Measure<Time, Seconds>? intervalInSeconds = null)
        {
            if (trajectories is null)
            {
                return Array.Empty<BallPositions>();
            }

            return trajectories.Select(trajectory => new BallPositions(trajectory.GetBallTrajectory(intervalInSeconds))
                {Kind = trajectory.Kind});
        }

        /// <summary>
        /// Samples all fits from t0 to tf and returns them as a list, ordered by time.
        /// </summary>
        public static IEnumerable<BallPosition> GetBallTrajectory(this BallTrajectory trajectory, Measure<Time, Seconds>? intervalInSeconds = null)
        {
            // Without a caller value, the step is 10 ms, which is 0.01 s, converted implicitly
            // from double to a Measure.
            var interval = intervalInSeconds ?? TimeSpan.FromMilliseconds(10).TotalSeconds;

            // Start and end both come from TimeIntervalActual when it is present, so the two
            // windows are never mixed.
            var t0 = trajectory.TimeIntervalActual?.Start ?? trajectory.TimeInterval.Start;
            var tf = trajectory.TimeIntervalActual?.End ?? trajectory.TimeInterval.End;

            //For example: if we want a resoluition of 10 ms and the time range is 600 ms. We use a for loop to calculate each position at the required intervals
            int NumSteps() => (int)((tf - t0) / interval);

            // The count is truncated, so samples fall at t0 + i·step below tf and tf is then
            // added. For t0 = 0, tf = 0.035 and a step of 0.01, the count is 3, giving 0, 0.01,
            // 0.02 and 0.035. Equal ends give just tf. If tf is before t0, the count is negative
            // and Enumerable.Range throws.
            var steps = Enumerable.Range(0, NumSteps())
                .Select(i => t0 + (interval * i))
                .Concat(new[] {tf}); //Also add the exact time of the event

            var list = new List<BallPosition>();
            foreach (var t in steps)
            {
                var position = new Vector3D<Length, Meters>(
                    trajectory.XFit.Evaluate(t),
                    trajectory.YFit.Evaluate(t),
                    trajectory.ZFit.Evaluate(t));

                // Evaluated only when a spin fit exists; otherwise the sample's SpinRate is null.
                var spinRate = trajectory.SpinRateFit?.Evaluate(t);

                list.Add(new BallPosition(time: t, position: position, spinRate: spinRate));
            }

            return list;
        }
    }

    /// <summary>
    /// Same shape as BallTrajectory but with no spin fit and one time window.
    /// </summary>
    public readonly struct ClubTrajectory
    {
        [JsonConstructor]
        public ClubTrajectory(string kind, PolynomialFit<Length, Meters> xFit, PolynomialFit<Length, Meters> yFit, PolynomialFit<Length, Meters> zFit, Interval<Time, Seconds> timeInterval)
        {
            Kind = kind;
            XFit = xFit;
            YFit = yFit;
            ZFit = zFit;
            TimeInterval = timeInterval;
        }
        public string Kind { get; }

        public PolynomialFit<Length, Meters> XFit { get; }

        public PolynomialFit<Length, Meters> YFit { get; }

        public PolynomialFit<Length, Meters> ZFit { get; }

        public Interval<Time, Seconds> TimeInterval { get; }

        public override string ToString()
        {
            return Kind + " " + TimeInterval;
        }
    }
}
