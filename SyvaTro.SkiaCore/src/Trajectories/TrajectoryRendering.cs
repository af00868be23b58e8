/*
 * Turns a ball's flight into drawable TrajectorySegment objects and keeps Positions as the
 * flattened, in-order list of every segment's points. The constructors accept trajectory models
 * sampled at a time step, prebuilt position groups, or one flat position array, and each fills
 * Segments and Positions once. UpdateOrOverwritePositions can later fold everything into a single
 * "Flight" segment. The four draw methods resolve a progress time and pass it, with color and
 * width, to the segments they select, either through a SkiaRenderer or through an IProjection and
 * canvas. The segments belong to this object and are disposed with it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Numerics;

using SkiaSharp;

using SyvaTro.Api.Devices.Camera;
using SyvaTro.Api.Measures;
using SyvaTro.Api.Measures.Units;

using Vector3 = System.Numerics.Vector3;

namespace SyvaTro.SkiaCore.Trajectories
{
    using Camera = Graphics3D.Camera;
    using SkiaRenderer = Graphics3D.Skia.SkiaRenderer;

    /// <summary>
    /// Holds one shot's segments plus the shared drawing settings (color, width, progress,
    /// visibility) that the draw methods apply to every segment unless a call overrides them.
    /// </summary>
    public class TrajectoryRendering : IDisposable
    {
        public Guid Id { get; }

        private readonly bool _shouldHideGradient;

        private bool _isDisposed;

        private Vector3? _teePosition;

        private double? _angle;

        public float Width { get; set; } = 0.05f;

        /// <summary>
        /// Progress time used by the draw methods when they get no progress argument; when this is
        /// also null they use the last position's time.
        /// </summary>
        public double? CurrentProgress { get; set; }

        public SKColor Color { get; set; } = SKColors.White;

        public ImmutableArray<BallPosition> Positions { get; private set; } = ImmutableArray<BallPosition>.Empty;

        public ImmutableList<TrajectorySegment> Segments { get; private set; } = ImmutableList<TrajectorySegment>.Empty;

        /// <summary>
        /// Indicates that the trajectory (path) should NOT be drawn
        /// </summary>
        public bool Hidden { get; set; }

        /// <summary>
        /// When true, the draw methods render only the first segment; when false, they render every
        /// segment, last to first.
        /// </summary>
        public bool ShowCarry { get; set; }


        private TrajectoryRendering(Guid? id = null, bool shouldHideGradient = false)
        {
            Id = id.GetValueOrDefault();
            _shouldHideGradient = shouldHideGradient;
        }

        public TrajectoryRendering(IBallTrajectory[] trajectory, Guid? id = null, double timeInterval = 0.1, float? landingHeight = null, bool shouldHideGradient = false)
            : this(id, shouldHideGradient)
        {
            GenerateSegments(trajectory, timeInterval, landingHeight);
        }

        public TrajectoryRendering(BallTrajectory[] trajectory, Guid? id = null, double timeInterval = 0.1, float? landingHeight = null, bool shouldHideGradient = false)
            : this(id, shouldHideGradient)
        {
            GenerateSegments(trajectory, timeInterval, landingHeight);
        }

        public TrajectoryRendering(IEnumerable<BallPositions> trajectory, Guid? id = null, float? landingHeight = null, bool shouldHideGradient = false)
            : this(id, shouldHideGradient)
        {
            GenerateSegments(trajectory, landingHeight);
        }

        public TrajectoryRendering(BallPosition[] trajectory, Guid? id = null, float? landingHeight = null, bool shouldHideGradient = false)
            : this(id, shouldHideGradient)
        {
            if (trajectory.Length == 0)
            {
                return;
            }

            // With no landing height given, the first position's height is used, so the segment's
            // ground level is where the ball started.
            var newSegment = new TrajectorySegment(trajectory, landingHeight ?? (float)trajectory.First().Position.Y.Value, _shouldHideGradient)
            {
                SegmentKind = "Flight"
            };
            Segments = Segments.Add(newSegment);
            Positions = newSegment.Positions;
        }

        /// <summary>
        /// Folds the new positions into a single time-ordered "Flight" segment, either added to the
        /// current positions (append) or replacing them; null or empty input leaves everything
        /// unchanged, even with append false.
        /// </summary>
        public void UpdateOrOverwritePositions(BallPosition[] updatedPositions, bool append= true)
        {
            if (updatedPositions == null || !updatedPositions.Any())
            {
                return;
            }

            List<BallPosition> newBallPositions;
            if (append)
            {
                newBallPositions = Positions.ToList();
            }
            else
            {
                newBallPositions = new();
            }
            newBallPositions.AddRange(updatedPositions);

            // Sorting by time puts appended points in order even when they arrive out of order;
            // positions with equal times are both kept, and every position must have a Time.
            var orderedBallPositions = newBallPositions.OrderBy(x => x.Time!.Value).ToArray();

            // The earliest position's height becomes the landing height, the same choice the
            // flat-array constructor makes.
            var newSegment = new TrajectorySegment(orderedBallPositions, (float)orderedBallPositions.First().Position.Y.Value, _shouldHideGradient)
            {
                SegmentKind = "Flight"
            };

            // Any earlier segments, such as bounce or roll, are replaced by one "Flight" segment
            // holding every position. The old segments are disposed before being dropped.
            foreach (var seg in Segments)
            {
                seg.Dispose();
            }
            Segments = Segments.Clear();
            Segments = Segments.Add(newSegment);
            Positions = newSegment.Positions;
        }



        /// <summary>
        /// A faster rendering method if there are no projections and therefore no curved edges
        /// </summary>
        public void DrawTrajectory(SkiaRenderer skiaRenderer, bool pathNeedsUpdate = true, double? progress = null, SKColor? trajectoryColor = null, float? trajectoryWidth = null)
        {
            if (!Positions.Any() || Hidden)
            {
                return;
            }

            // Choosing the start index also chooses the set drawn, because the loop counts down to
            // 0; with three segments, ShowCarry false draws 2, 1, 0 and ShowCarry true draws only
            // 0. With no segments the index is -1 and nothing is drawn.
            int index = ShowCarry ? 0 : Segments.Count - 1;

            // Explicit progress wins over CurrentProgress; when both are null, the last position's
            // time is used so the whole path is drawn.
            var currentProgress = progress ?? CurrentProgress ?? Positions.Last().Time!.Value;

            while (index >= 0)
            {
                var segment = Segments.ToArray()[index--];
                segment?.DrawTrajectory(skiaRenderer, currentProgress, trajectoryColor ?? Color, pathNeedsUpdate, trajectoryWidth ?? Width);
            }
        }

        /// <summary>
        /// A faster rendering method if there are no projections and therefore no curved edges
        /// </summary>
        public void DrawShadow(SkiaRenderer skiaRenderer, double? progress = null, SKColor? trajectoryColor = null, float? trajectoryWidth = null)
        {
            if (!Positions.Any() || Hidden)
            {
                return;
            }

            // Same segment selection as the trajectory drawing: only the first segment with
            // ShowCarry, otherwise all of them from last to first.
            int index = ShowCarry ? 0 : Segments.Count - 1;

            var currentProgress = progress ?? CurrentProgress ?? Positions.Last().Time!.Value;

            while (index >= 0)
            {
                var segment = Segments.ToArray()[index--];
                segment?.DrawShadow(skiaRenderer, currentProgress, trajectoryColor ?? Color, trajectoryWidth ?? Width);
            }
        }

        /// <summary>
        /// Projection-based version of the trajectory drawing; it selects segments and resolves
        /// progress the same way as the renderer overload.
        /// </summary>
        public void DrawTrajectory(IProjection projection, SKCanvas canvas, double? progress = null, SKColor? trajectoryColor = null, bool pathNeedsUpdate = true, float? trajectoryWidth = null)
        {
            if (!Positions.Any() || Hidden)
            {
                return;
            }

            int index;
            if(ShowCarry)
            {
                index = 0;
            }
            else
            {
                index = Segments.Count - 1;
            }

            // Progress falls back from the argument to CurrentProgress to the time of the final
            // position.
            var currentProgress = progress ?? CurrentProgress ?? Positions.Last().Time!.Value;
            while(index >= 0)
            {
                var segment = Segments.ToArray()[index--];
                segment?.DrawTrajectory(projection, canvas, currentProgress, trajectoryColor ?? Color, pathNeedsUpdate, trajectoryWidth ?? Width);
            }
        }

        /// <summary>
        /// Projection-based shadow drawing, with the same segment selection and progress fallback
        /// as the other draw methods.
        /// </summary>
        public void DrawShadow(IProjection projection, SKCanvas canvas, double? progress = null, SKColor? trajectoryColor = null, float? trajectoryWidth = null)
        {
            if (!Positions.Any() || Hidden)
            {
                return;
            }

            int index;
            if (ShowCarry)
            {
                index = 0;
            }
            else
            {
                index = Segments.Count - 1;
            }

            var currentProgress = progress ?? CurrentProgress ?? Positions.Last().Time!.Value;
            while (index >= 0)
            {
                var segment = Segments.ToArray()[index--];
                segment?.DrawShadow(projection, canvas, currentProgress, trajectoryColor ?? Color, trajectoryWidth ?? Width);
            }
        }

        /// <summary>
        /// Samples each trajectory model every timeInterval into its own segment, tagged with the
        /// model's kind, then links the segments in order and rebuilds Positions from them.
        /// </summary>
        private void GenerateSegments(IReadOnlyCollection<IBallTrajectory> trajectory, double timeInterval, float? landingHeight = null)
        {
            if (trajectory == null || !trajectory.Any())
            {
                return;
            }

            var allPositions = new List<BallPosition>();
            foreach (var t in trajectory)
            {
                BallPosition[] positions;
                // The tee position and angle are passed only when both are set; otherwise each
                // model is sampled from the default origin at angle 0.
                if (_teePosition.HasValue && _angle.HasValue)
                {
                    positions = t.GetBallTrajectory(timeInterval, _teePosition.Value, _angle.Value);
                }
                else
                {
                    positions = t.GetBallTrajectory(timeInterval, default, 0);
                }

                var newSegment = new TrajectorySegment(positions, landingHeight, _shouldHideGradient)
                {
                    SegmentKind = t.KindString
                };
               
                // Segments are appended to the existing list rather than replacing it; the
                // constructors call this while the list is still empty.
                Segments = Segments.Add(newSegment);
                allPositions.AddRange(newSegment.Positions);
            }

            // Each segment is connected to the one after it, so n segments make n - 1 links; a
            // single segment gets none.
            for(var i = 1; i < Segments.Count; i++)
            {
                Segments[i - 1].ConnectSegment(Segments[i]);
            }

            // Positions comes from each segment's own Positions, not the raw samples, so it
            // matches what the segments hold.
            Positions = allPositions.ToImmutableArray();
        }

        private void GenerateSegments(IReadOnlyCollection<BallTrajectory> trajectory, double timeInterval, float? landingHeight = null)
        {
            if (trajectory == null || !trajectory.Any())
            {
                return;
            }

            var allPositions = new List<BallPosition>();
            foreach (var t in trajectory)
            {
                // The time step is converted to a seconds measure before sampling the concrete
                // trajectory type.
                var positions = t.GetBallTrajectory((Measure<Time, Seconds>)timeInterval);
                var newSegment = new TrajectorySegment(positions, landingHeight, _shouldHideGradient)
                {
                    SegmentKind = t.Kind
                };

                Segments = Segments.Add(newSegment);
                allPositions.AddRange(newSegment.Positions);
            }

            //The segments should be connected to eachother
            for (var i = 1; i < Segments.Count; i++)
            {
                Segments[i - 1].ConnectSegment(Segments[i]);
            }

            Positions = allPositions.ToImmutableArray();
          
        }

        /// <summary>
        /// Uses each prebuilt position group directly as a segment, with no sampling, and keeps the
        /// group's kind.
        /// </summary>
        private void GenerateSegments(IEnumerable<BallPositions> trajectory, float? landingHeight = null)
        {
            if (trajectory == null || !trajectory.Any())
            {
                return;
            }

            var allPositions = new List<BallPosition>();
            foreach (var t in trajectory)
            {
                // One segment per group, so k groups give k segments and k - 1 connections.
                var newSegment = new TrajectorySegment(t, landingHeight, _shouldHideGradient)
                {
                    SegmentKind = t.Kind
                };

                Segments = Segments.Add(newSegment);
                allPositions.AddRange(newSegment.Positions);
            }

            for (var i = 1; i < Segments.Count; i++)
            {
                Segments[i - 1].ConnectSegment(Segments[i]);
            }

            Positions = allPositions.ToImmutableArray();
        }

        /// <summary>
        /// Sets the same start point on every segment; null is passed through as it is.
        /// </summary>
        public void SetStartAt(Vector3? position)
        {
            foreach (var segment in Segments)
            {
                segment.StartAt = position;
            }
        }

        /// <summary>
        /// Sets the same end point on every segment, like SetStartAt.
        /// </summary>
        public void SetEndAt(Vector3? position)
        {
            foreach (var segment in Segments)
            {
                segment.EndAt = position;
            }
        }

        public void Dispose()
        {
            // Repeated calls return early, so no segment is disposed twice through this method.
            if (_isDisposed)
            {
                return;
            }

            if (Segments != null)
            {
                foreach (var seg in Segments)
                {
                    seg.Dispose();
                }
            }

            // The flag is set only after all segments are disposed, so it is not set if a
            // segment's Dispose throws.
            _isDisposed = true;
        }
    }
}
