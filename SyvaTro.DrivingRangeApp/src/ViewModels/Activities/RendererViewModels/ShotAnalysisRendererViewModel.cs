/*
 * Drives a scene view that plots a player's shots, grouped and coloured, as full trajectories or
 * as ball positions, with a grid and target markers drawn by child renderers. AddStrokes drops
 * guest shots, turns each stroke's measurement into a per-stroke array and passes it to the
 * dispersion renderer with redraws held back until the batch is in. Each batch may also raise the
 * tracked furthest X and Z extents, which feed the region-of-interest rectangle the renderer pulls
 * through the callback set in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using System.Threading.Tasks;
using SkiaSharp;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.AppCore.ImageLoading;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Skia.Renderers;
using SyvaTro.Graphics3D;
using SyvaTro.SkiaCore.Extensions;

namespace SyvaTro.DrivingRangeApp.ViewModels.Activities.RendererViewModels
{
    public class ShotAnalysisRendererViewModel : PracticeResultRenderViewModel
    {
        private const string ResFileName = "res:country_club.tmc";
        private TargetPointRenderer _targetPointRenderer;

        /// <summary>
        /// Furthest X and Z reached by any shown stroke, seeded at 200 and 40; they only ever grow,
        /// so the region of interest never shrinks back.
        /// </summary>
        private float _maxX;
        private float _maxY;

        /// <summary>
        /// Padding added beyond the extents, and also how far the region reaches behind zero on X.
        /// </summary>
        private const float _regionOfInterestMargin = 10F;
        public ShotAnalysisRendererViewModel(float deviceScale, IQuavitoSceneReaderService sceneReaderService, IQuavitoImageLoader imageLoader)
            : base(deviceScale, sceneReaderService, imageLoader)
        {
            _maxX = 200f;
            _maxY = 40f;

            DisableValidateBoundaries = false;

            DefaultViewId = "top_200";
            DefaultViewKind = "Top";
            ViewRotation = SkiaCore.SkiaViewBasesShared.QuavitoViewRotation.Deg90;
            ViewAlignment = SkiaCore.SkiaViewBasesShared.QuavitoViewAlignment.AlignStart;
            AnimateCameraOnViewChange = false;
            AnimateBackgroundOnViewChange = false;
            EnableScrolling = true;
            EnableZooming = true;

            // The renderer calls back for its region of interest, so the current maxima are read
            // each time it asks.
            Renderer.SetRegionOfInterest = GetRegionOfInterest;
        }

        protected override void CreateChildRenderers()
        {
            AddDispersionRenderer();

            AddChildRendering(new ProReportsGridRenderer()
            {
                DeviceScale = DeviceScale,
            });

            _targetPointRenderer = new TargetPointRenderer()
            {
                DeviceScale = DeviceScale
            };
            AddChildRendering(_targetPointRenderer);
        }

        public void AddTarget(Vector3 point)
        {
            // Before CreateChildRenderers has run the field is null and the target is silently
            // dropped.
            _targetPointRenderer?.AddTargetPoint(point);
        }

        public async Task Initialize()
        {
            await LoadScene(ResFileName);
            ViewZoom = SkiaCore.SkiaViewBasesShared.QuavitoViewZoom.X3;
        }

        public override void AddStrokes(Guid groupId, Color groupColor, IEnumerable<StrokeWrapper> strokes, bool isNormalized)
        {
            // With no dispersion renderer there is nowhere to plot, so the strokes are ignored.
            if (DispersionRenderer is null)
            {
                return;
            }

            // Strokes added under Guid.Empty get no dispersion ellipse.
            var showDispersionCircle = groupId != Guid.Empty;

            var playerStrokes = strokes.Where(x => !x.FromGuest).ToList();

            var skColor = groupColor.ToSKColor();
            // Per-change redraws are switched off while the group is added and switched back on
            // afterwards, with a single update requested at the end.
            DispersionRenderer.RequestRedrawOnTrajectoryRenderingsCollectionChanged = false;
            if (isNormalized)
            {
                AddNormalizedBallPositions(groupId, isNormalized, showDispersionCircle, playerStrokes, skColor);
            }
            else
            {
                AddBallPositions(groupId, isNormalized, showDispersionCircle, playerStrokes, skColor);
            }
            DispersionRenderer.RequestRedrawOnTrajectoryRenderingsCollectionChanged = true;
            DispersionRenderer.RequestUpdateInvoker();
        }

        /// <summary>
        /// Maps stroke id to the array the selector picks from that stroke's ProMeasurement;
        /// strokes whose measurement is missing or of another type are skipped. A repeated stroke
        /// id makes Dictionary.Add throw ArgumentException.
        /// </summary>
        private Dictionary<Guid, TBall[]> GetBalls<TBall>(Guid groupId, bool isNormalized, IEnumerable<StrokeWrapper> strokes, Func<ProMeasurement, TBall[]> selector)
        {
            var ballDictionary = new Dictionary<Guid, TBall[]>();
            foreach (var stroke in strokes)
            {
                if (GetMeasurementForStroke(stroke, groupId, isNormalized) is ProMeasurement measurement)
                {
                    ballDictionary.Add(stroke.Id, selector(measurement));
                }
            }

            return ballDictionary;
        }

        protected void AddBallPositions(Guid groupId, bool isNormalized, bool showDispersionCircle, IReadOnlyList<StrokeWrapper> strokes, SKColor color)
        {
            // Non-normalized strokes are drawn from the measurement's full ball trajectory.
            var ballTrajectories = GetBalls(groupId, isNormalized, strokes, (measurement) => measurement.BallTrajectory);
            UpdateMaximumPositions(strokes);
            DispersionRenderer.AddTrajectoriesToGroup(ballTrajectories, groupId, color, showsEllipse: showDispersionCircle);
        }

        private void AddNormalizedBallPositions(Guid groupId, bool isNormalized, bool showDispersionCircle, IReadOnlyList<StrokeWrapper> strokes, SKColor color)
        {
            // Normalized strokes are drawn from the measurement's ball positions instead of the
            // trajectory.
            var ballPositions = GetBalls(groupId, isNormalized, strokes, (measurement) => measurement.BallPositions);
            UpdateMaximumPositions(strokes);
            DispersionRenderer.AddBallPositionsToGroup(ballPositions, groupId, color, showsEllipse: showDispersionCircle);
        }

        /// <summary>
        /// Projects scene corners to pixels and builds a clamped rectangle: the far corner's
        /// projection gives left and top, floored at 0, and the back-left corner gives right and
        /// bottom, never less than left and top and capped at the renderer's width and height, so
        /// the rectangle cannot invert. With _maxX 200, _maxY 40 and margin 10, the corners used
        /// are (-10, 0, -50) and (210, 0, 50).
        /// </summary>
        private SKRect GetRegionOfInterest(Renderer renderer)
        {
            var maxRegionX = _maxX + _regionOfInterestMargin;
            var maxRegionY = _maxY + _regionOfInterestMargin;

            renderer.GetPixelPosition(new Vector3(-_regionOfInterestMargin, 0, -maxRegionY), out Vector2 backBottomLeft);
            renderer.GetPixelPosition(new Vector3(-_regionOfInterestMargin, 0, 0), out Vector2 frontBottomLeft);
            renderer.GetPixelPosition(new Vector3(maxRegionX, 0, maxRegionY), out Vector2 backTopRight, limitToCamera: false);

            var topY = backTopRight.Y > 0 ? backTopRight.Y : 0;
            var leftX = backTopRight.X > 0 ? backTopRight.X : 0;

            var bottomY = backBottomLeft.Y > topY ? backBottomLeft.Y : topY;
            bottomY = bottomY > renderer.Height ? renderer.Height : bottomY;

            var rightX = backBottomLeft.X > leftX ? backBottomLeft.X : leftX;
            rightX = rightX > renderer.Width ? renderer.Width : rightX;

            return new SKRect(leftX, topY, rightX, bottomY);
        }

        /// <summary>
        /// Raises the maxima from each stroke's MaximumPosition, counting a missing one as 0, and
        /// refreshes the region only if either grew. With _maxX 200, a batch reaching X 235 sets it
        /// to 235 and refreshes; a batch peaking at 180 changes nothing.
        /// </summary>
        private void UpdateMaximumPositions(IReadOnlyList<StrokeWrapper> strokes)
        {
            // Max throws on an empty sequence, so empty input returns early.
            if (strokes.IsNullOrEmpty())
            {
                return;
            }

            var shouldRefresh = false;
            var maxX = strokes.Max(s => s.MaximumPosition?.X ?? 0);
            if (maxX > _maxX)
            {
                _maxX = maxX;
                shouldRefresh = true;
            }

            var maxY = strokes.Max(s => s.MaximumPosition?.Z ?? 0);
            if (maxY > _maxY)
            {
                _maxY = maxY;
                shouldRefresh = true;
            }

            if (shouldRefresh)
            {
                UpdateRegionOfInterest();
            }
        }
    }
}
