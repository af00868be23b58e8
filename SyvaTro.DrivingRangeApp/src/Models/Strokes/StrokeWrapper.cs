/*
 * Wraps a recorded stroke with its main, site and pro-ball measurements and works out ball
 * positions from their trajectories. All constructors except the measurement-only one call
 * FromStroke. FromStroke fills missing measurements from the stroke's raw data, evaluates the
 * first, carry and total positions for the site and pro-ball measurements, then computes
 * MaximumPosition from the totals. UseNormalizedData chooses which measurement CurrentMeasurement
 * returns, and other code can change it after construction.
 */
using System;
using System.Linq;
using System.Numerics;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.DrivingRangeApp.Extensions.Collections;
using SyvaTro.DrivingRangeApp.Helpers;
using TM = SyvaTro.Api.Measures;

namespace SyvaTro.DrivingRangeApp.Models.Strokes
{
    public class StrokeWrapper : IBaseItem
    {
        /// <summary>
        /// FromStroke is not called here, so Stroke, Id, every position and MaximumPosition stay
        /// unset.
        /// </summary>
        public StrokeWrapper(bool useNormalizedData, BaseMeasurement measurement, BaseMeasurement proBallMeasurement)
        {
            UseNormalizedData = useNormalizedData;

            Measurement = measurement;
            ProBallMeasurement = proBallMeasurement;
        }

        public StrokeWrapper(bool useNormalizedData, string eventId, Stroke stroke, int strokeNumber, Bay bay, Target target, Club club, bool fromGuest)
        {
            UseNormalizedData = useNormalizedData;

            EventId = eventId;

            StrokeNumber = strokeNumber;
            Bay = bay;
            Target = target;
            Club = club;
            FromGuest = fromGuest;

            FromStroke(stroke);
        }

        /// <summary>
        /// The measurements passed here are kept only when all three are non-null; otherwise
        /// FromStroke replaces all three from the stroke's raw data.
        /// </summary>
        public StrokeWrapper(bool useNormalizedData, string eventId, Stroke stroke, int strokeNumber, Bay bay, Target target, Club club, bool fromGuest, BaseMeasurement measurement, BaseMeasurement siteMeasurement, BaseMeasurement proBallMeasurement)
        {
            UseNormalizedData = useNormalizedData;

            EventId = eventId;

            StrokeNumber = strokeNumber;
            Bay = bay;
            Target = target;
            Club = club;
            FromGuest = fromGuest;

            Measurement = measurement;
            SiteMeasurement = siteMeasurement;
            ProBallMeasurement = proBallMeasurement;

            FromStroke(stroke);
        }

        /// <summary>
        /// Uses the main measurement's time first, then the site measurement's. Only when both are
        /// null does it fall back to TMDateTime.AdjustedTime of the current UTC time, which gives a
        /// new value on each read.
        /// </summary>
        public DateTime Time => Measurement?.Time ?? SiteMeasurement?.Time ?? TMDateTime.AdjustedTime(DateTime.UtcNow);

        /// <summary>
        /// Returns the site trajectories when not normalised and the pro-ball ones otherwise, and
        /// either may be null. Unlike CurrentMeasurement, the main Measurement is never used here.
        /// </summary>
        public TM.BallTrajectory[] GetBallTrajectories(bool isNormalised)
        {
            if (!isNormalised)
            {
                return this.SiteMeasurement?.BallTrajectory;
            }

            return ProBallMeasurement?.BallTrajectory;
        }

        protected void FromStroke(Stroke stroke)
        {
            // A null stroke throws before any property changes.
            this.Stroke = stroke ?? throw new ArgumentException(nameof(stroke));
            this.Id = stroke.Id;

            // If any one of the three is null, all three are reassigned from the raw fields, so a
            // measurement passed to the constructor is replaced too. Each stays null when its raw
            // field is null.
            if (this.Measurement == null || this.SiteMeasurement == null || this.ProBallMeasurement == null)
            {
                this.Measurement = stroke.MeasurementRaw?.ToObject<BaseMeasurement>();
                this.SiteMeasurement = stroke.SiteMeasurementRaw?.ToObject<BaseMeasurement>();
                this.ProBallMeasurement = stroke.ProBallMeasurementRaw?.ToObject<BaseMeasurement>();
            }

            // Site and pro-ball positions use the same three evaluations: the first segment at its
            // start, the first segment at its end (carry), and the last segment at its end
            // (total).
            this.SiteFirstBallPosition = Evaluate(this.SiteMeasurement, true, false);
            this.SiteCarryBallPosition = Evaluate(this.SiteMeasurement, true, true);
            this.SiteTotalBallPosition = Evaluate(this.SiteMeasurement, false, true);

            this.ProBallFirstBallPosition = Evaluate(this.ProBallMeasurement, true, false);
            this.ProBallCarryBallPosition = Evaluate(this.ProBallMeasurement, true, true);
            this.ProBallTotalBallPosition = Evaluate(this.ProBallMeasurement, false, true);

            // Must run after the total positions are set, since it reads only those.
            CalculateMaximumPosition();
        }

        /// <summary>
        /// Returns null for a missing measurement or a null or empty trajectory array. useCarry
        /// picks the first segment, otherwise the last; useEndTimeInterval picks the end of the
        /// time interval, otherwise its start.
        /// </summary>
        protected Vector3? Evaluate(BaseMeasurement measurement, bool useCarry, bool useEndTimeInterval = true)
        {
            if (measurement?.BallTrajectory == null)
            {
                return null;
            }

            if (!measurement.BallTrajectory.Any())
            {
                return null;
            }

            var trajectory = useCarry ? measurement.BallTrajectory.First() : measurement.BallTrajectory.Last();
            // The actual time interval is used when present, otherwise the nominal TimeInterval.
            // The chosen time goes into each axis fit, and each result is narrowed to float.
            var time = trajectory.TimeIntervalActual != null ? (useEndTimeInterval ? trajectory.TimeIntervalActual.Value.End : trajectory.TimeIntervalActual.Value.Start) : (useEndTimeInterval ? trajectory.TimeInterval.End : trajectory.TimeInterval.Start);
            var x = (float)trajectory.XFit.Evaluate(time);
            var y = (float)trajectory.YFit.Evaluate(time);
            var z = (float)trajectory.ZFit.Evaluate(time);

            return new Vector3(x, y, z);
        }

        public string EventId { get; }

        public Guid Id { get; set; }

        public Stroke Stroke { get; protected set; }

        public Bay Bay { get; }

        public Target Target { get; set; }

        public Club Club { get; set; }

        public bool FromGuest { get; }

        public int StrokeNumber { get; }

        public bool UseNormalizedData { get; set; }

        /// <summary>
        /// Returns the pro-ball measurement when normalized, else the main Measurement, not
        /// SiteMeasurement.
        /// </summary>
        public BaseMeasurement CurrentMeasurement => UseNormalizedData ? ProBallMeasurement : Measurement;

        public BaseMeasurement Measurement { get; protected set; }

        public BaseMeasurement SiteMeasurement { get; set; }

        public BaseMeasurement ProBallMeasurement { get; protected set; }

        public Vector3? SiteFirstBallPosition { get; protected set; }

        public Vector3? SiteCarryBallPosition { get; protected set; }

        public Vector3? SiteTotalBallPosition { get; protected set; }

        public Vector3? ProBallFirstBallPosition { get; protected set; }

        public Vector3? ProBallCarryBallPosition { get; protected set; }

        public Vector3? ProBallTotalBallPosition { get; protected set; }

        public Vector3? MaximumPosition { get; protected set; }

        /// <summary>
        /// Each axis takes the larger of the site and pro-ball totals, and a missing position
        /// counts as 0. Depth compares absolute Z values, while side offset and height compare
        /// signed values. For example, a site total of (-3, 20, -150) and a pro-ball total of (2,
        /// 25, -140) give (2, 25, 150).
        /// </summary>
        protected void CalculateMaximumPosition()
        {
            float maximumSideOffset = new[] { SiteTotalBallPosition?.X ?? 0.0f, ProBallTotalBallPosition?.X ?? 0.0f }.Max();
            float maximumDepth = new[] { Math.Abs(SiteTotalBallPosition?.Z ?? 0.0f), Math.Abs(ProBallTotalBallPosition?.Z ?? 0.0f) }.Max();
            float maximumHeight = new[] { SiteTotalBallPosition?.Y ?? 0.0f, ProBallTotalBallPosition?.Y ?? 0.0f }.Max();

            this.MaximumPosition = new Vector3(maximumSideOffset, maximumHeight, maximumDepth);
        }
    }
}
