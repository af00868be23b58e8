/*
 * Draws each launch area as a tinted, dashed outline on the course view and lets the user select
 * one by tapping it. Draw looks up the matching course hit area for each launch area, projects its
 * vertices to pixels and stores the resulting path in _drawnPaths. OnTouch tests later taps
 * against those stored paths, so an area can only be tapped after it has been drawn at least once.
 * Selection lives in the stored entries and survives redraws. A tap toggles the tapped area,
 * clears every other selection, invokes the tap callback with the area id and asks for a redraw.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SkiaSharp;
using System.Numerics;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.AppCore;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.Courses;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.Graphics3D.Skia;
using SyvaTro.SkiaCore.Extensions;
using SyvaTro.SkiaCore.Interaction;
using SyvaTro.SkiaCore.Interfaces;

namespace SyvaTro.DrivingRangeApp.Skia.Renderers
{
    public sealed class AreaLocationRendering : ISkia3dRendering
    {
        private readonly ICourseService _courseService;
        private readonly IList<LaunchArea> _launchAreas;
        private bool _isDisposed;
        private Action<object> _onTargetTap;

        public event EventHandler<bool> RequestUpdate;
        public int ZIndex { get; }
        public bool Hidden { get; } = false;
        public bool NeedsUpdate { get; private set; }
        public float AngleInRadians { get; set; }
        public SKPoint Center { get; set; }
        public float Scale { get; set; }

        /// <summary>
        /// A single fill paint is shared by all areas. SetPaintColors recolours it just before each
        /// area is drawn.
        /// </summary>
        private readonly SKPaint _fillAreaPaint = new SKPaint { IsAntialias = true, Style = SKPaintStyle.Fill };
        /// <summary>
        /// Dashed outline: 20 pixels drawn, 20 pixels skipped, with the dash pattern shifted by a
        /// phase of 20.
        /// </summary>
        private readonly SKPaint _strokeAreaPaint = new SKPaint
        {
            IsAntialias = true,
            Style = SKPaintStyle.Stroke,
            StrokeWidth = 4,
            PathEffect = SKPathEffect.CreateDash(new[] { 20f, 20f }, 20)
        };
        /// <summary>
        /// Holds the path from the most recent draw together with the area's selection flag. Draw
        /// replaces only Path, so IsSelected carries over from frame to frame.
        /// </summary>
        private class BayArea
        {
            public SKPath Path { get; set; }
            public bool IsSelected { get; set; }

            public BayArea(SKPath path)
            {
                Path = path;
            }
        }
        /// <summary>
        /// Keyed by launch area id; the path stored is the one from the latest draw, so taps
        /// are tested against the current projection even if the view moves.
        /// </summary>
        private readonly IDictionary<string, BayArea> _drawnPaths = new Dictionary<string, BayArea>();
        public AreaLocationRendering(ICourseService courseService, IList<LaunchArea> launchAreas)
        {
            _courseService = courseService;
            _launchAreas = launchAreas;
        }


        public void Draw(SkiaRenderer skiaRenderer)
        {
            // Returns before touching NeedsUpdate when there is nothing to draw.
            if (_launchAreas.IsNullOrEmpty() || _courseService.Course?.HitAreas == null)
            {
                return;
            }
            foreach (var launchArea in _launchAreas)
            {
                // Pairs each launch area with the hit area whose tag HitAreaId equals the launch
                // area's Id. Launch areas with no match are skipped, so they never get a stored
                // path and cannot be tapped.
                var hitArea = _courseService.Course.HitAreas.FirstOrDefault(h => h.Tags.HitAreaId == launchArea.Id);
                if (hitArea == null)
                {
                    continue;
                }

                var path = GetAreaPath(skiaRenderer, hitArea);

                // The entry is created on first draw and only its path is swapped afterwards,
                // which keeps the selection state.
                if (!_drawnPaths.ContainsKey(launchArea.Id))
                {
                    _drawnPaths.Add(launchArea.Id, new BayArea(path));
                }
                else
                {
                    _drawnPaths[launchArea.Id].Path = path;
                }
                // This must run after the dictionary update above, because SetPaintColors indexes
                // _drawnPaths by this id and would fail on a first draw otherwise.
                SetPaintColors(launchArea);
                skiaRenderer.Canvas.DrawPath(path, _fillAreaPaint);
                skiaRenderer.Canvas.DrawPath(path, _strokeAreaPaint);
            }
            NeedsUpdate = false;
        }

        public void SetOnTargetTap(Action<object> onTargetTap)
        {
            _onTargetTap = onTargetTap;
        }

        /// <summary>
        /// A selected area gets orange and an unselected one gets white. The fill uses alpha 60 of
        /// 255, so the course shows through, while the stroke is opaque.
        /// </summary>
        private void SetPaintColors(LaunchArea launchArea)
        {
            //Could cache these paints but this is so simple it doesn't warant the added code complexity and the performance increase is negligible.
            if (_drawnPaths[launchArea.Id].IsSelected)
            {
                _fillAreaPaint.Color = QuavitoColors.Orange.ToSKColor().WithAlpha(60);
                _strokeAreaPaint.Color = QuavitoColors.Orange.ToSKColor();
            }
            else
            {
                _fillAreaPaint.Color = QuavitoColors.White.ToSKColor().WithAlpha(60);
                _strokeAreaPaint.Color = QuavitoColors.White.ToSKColor();
            }
        }

        /// <summary>
        /// Each vertex is projected to pixel space. The first one starts the path with MoveTo, the
        /// rest are joined with LineTo, and Close adds the edge from the last vertex back to the
        /// first. For example, four vertices give a closed quadrilateral. A hit area with no
        /// vertices yields an empty path.
        /// </summary>
        private static SKPath GetAreaPath(SkiaRenderer skiaRenderer, HitArea hitArea)
        {
            var path = new SKPath();
            Vector2 pixelPosition = new Vector2();
            foreach (var position in hitArea.Vertices)
            {
                skiaRenderer.GetPixelPosition(position, out pixelPosition, true);
                if (path.IsEmpty)
                {
                    path.MoveTo(pixelPosition.X, pixelPosition.Y);
                }
                else
                {
                    path.LineTo(pixelPosition.X, pixelPosition.Y);
                }
            }
            path.Close();
            return path;
        }

        public object OnTouch(Guid touchEventId, float x, float y, TouchActionType touchActionType)
        {
            // Only the finger-up event acts on a tap. Other touch phases fall through to return
            // null.
            if (touchActionType == TouchActionType.Up)
            {
                var selectedAreaId = GetSelectedAreaId(x,y);
                if (!string.IsNullOrEmpty(selectedAreaId))
                {
                    // Tapping an already selected area deselects it. The loop below then clears
                    // any other selection, so at most one area is selected at a time.
                    _drawnPaths[selectedAreaId].IsSelected = !_drawnPaths[selectedAreaId].IsSelected;
                    
                    foreach(var drawnPath in _drawnPaths.Where(p=> p.Key != selectedAreaId && p.Value.IsSelected))
                    {
                        drawnPath.Value.IsSelected = false;
                    }
                    // The callback receives the tapped id whether the tap selected or deselected
                    // the area.
                    _onTargetTap?.Invoke(selectedAreaId);
                    RequestUpdate?.Invoke(this, true);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the key of the first stored path that contains the point, using the absolute
        /// values of the coordinates. If areas overlap, dictionary enumeration order decides which
        /// one wins. Returns an empty string when nothing matches.
        /// </summary>
        private string GetSelectedAreaId(float x, float y)
        {
            foreach (var drawnPath in _drawnPaths)
            {
                if (drawnPath.Value.Path.Contains(Math.Abs(x), Math.Abs(y)))
                {
                    return drawnPath.Key;
                }
            }
            return string.Empty;
        }

        public void Dispose()
        {
            // Repeated calls do nothing. Only the two paints are released here.
            if (_isDisposed)
            {
                return;
            }
            _fillAreaPaint.Dispose();
            _strokeAreaPaint.Dispose();
            _isDisposed = true;
        }
    }
}
