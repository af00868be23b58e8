/*
 * Draws a marker for each driving bay at its projected 3D position, with a pulsing ring animation
 * around bays that are neither selected nor occupied. AddMeasurement feeds launch measurements in,
 * either merging them into a known bay or adding a new one with a palette colour. A System.Timers
 * timer ticks while the renderer is visible. Each tick is posted to the synchronization context
 * captured at construction, where it advances the animation clock and raises RequestUpdate. Draw
 * remembers the renderer it was given, and OnTouch uses that renderer to project bays when
 * deciding which bay a tap hits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using SkiaSharp;
using Drawing = System.Drawing;
using Math = System.Math;
using System.Numerics;
using SyvaTro.SkiaCore.Interaction;
using SyvaTro.Api.Measures;
using SyvaTro.Api.Measures.Units;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.AppCore;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Models.Onboarding;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Overlays;
using SyvaTro.Graphics3D.Skia;
using SyvaTro.SkiaCore.Extensions;
using SyvaTro.SkiaCore.Interfaces;

namespace SyvaTro.DrivingRangeApp.Skia.Renderers
{
    public sealed class BayLocationRendering : ISkia3dRendering
    {
        private readonly IPlatformHelperService _platformHelperService;
        /// <summary>
        /// Ticks every 33 ms while visible. Its Enabled state is exactly what Hidden reports.
        /// </summary>
        private readonly Timer _timer;
        /// <summary>
        /// Captured once, in the constructor. OnElapsed posts through it, so the renderer must be
        /// constructed on a thread that has a synchronization context.
        /// </summary>
        private readonly System.Threading.SynchronizationContext _syncContext;
        /// <summary>
        /// Palette that GetColorForIndex cycles through for unoccupied bays, in order.
        /// </summary>
        private readonly Drawing.Color[] _colors;
        private readonly SKPaint _bayPaint;
        private DateTime _startTime;
        private bool _isDisposed;
        private readonly SKPaint _textPaint;
        private TimeSpan _currentTime;
        private const int _frameTimeMs = 33;
        /// <summary>
        /// Length of one pulse cycle. The phase in Draw wraps every 1600 ms.
        /// </summary>
        private const int _animationDurationMs = 1600;
        /// <summary>
        /// Marker radius in screen pixels. It is divided by Scale for drawing but compared unscaled
        /// against tap distance in GetClosestBay.
        /// </summary>
        private const int _bayRadius = 40;
        private const int _textSize = 35;

        public event EventHandler<bool> RequestUpdate;

        private readonly IList<CountableOverlayTarget> _bays;
        /// <summary>
        /// Set on every visible Draw and reused by GetClosestBay. Tap hit testing therefore uses
        /// the projection from the latest frame.
        /// </summary>
        private SkiaRenderer _skiaRenderer;
        /// <summary>
        /// Copied into each new bay's OnTapAction inside AddMeasurement. Bays added before
        /// SetOnTargetTap is called keep whatever value was set at the time they were created.
        /// </summary>
        private Action<object> _onTargetTap;

        public BayLocationRendering(IPlatformHelperService platformHelperService)
        {
            _colors = new[]{

                Colors.ClubColorDrivers,
                Colors.ClubColorWoods,
                Colors.ClubColorIrons,
                Colors.ClubColorHybrids,
                Colors.ClubColorWedges
        };
            _platformHelperService = platformHelperService;
            _bays = new List<CountableOverlayTarget>();
            _syncContext = System.Threading.SynchronizationContext.Current;
            _bayPaint = new SKPaint
            {
                IsAntialias = true,
                Color = QuavitoColors.Orange.ToSKColor(),
                Style = SKPaintStyle.Fill
            };
            _textPaint = new SKPaint
            {
                Color = QuavitoColors.GreyBlack.ToSKColor(),
                TextAlign = SKTextAlign.Center,
                SubpixelText = true,
                TextSize = 20,
                IsAntialias = true,
                IsVerticalText = false
            };
            // The timer is created disabled. Assigning Hidden = false below is what starts it, so
            // animation begins as soon as the renderer is constructed.
            _timer = new Timer(_frameTimeMs);
            _timer.Elapsed += OnElapsed;
            Hidden = false;
            InterpolationFunction = DefaultInterpolation;
        }

        public int ZIndex { get; } = int.MaxValue;
        /// <summary>
        /// Showing the renderer starts the timer and resets both the start time and the elapsed
        /// time, so the pulse restarts from phase 0. Hiding it stops the ticks, and Draw then
        /// returns early.
        /// </summary>
        public bool Hidden
        {
            get => !_timer.Enabled;
            set
            {
                _timer.Enabled = !value;
                if (!value)
                {
                    _startTime = DateTime.UtcNow;
                    _currentTime = TimeSpan.Zero;
                }
            }
        }

        public bool NeedsUpdate { get; set; }

        public float AngleInRadians { get; set; }

        public SKPoint Center { get; set; }

        public float Scale { get; set; }

        /// <summary>
        /// Converts a screen-pixel size into canvas units. For example, 40 pixels at Scale 2
        /// becomes 20 units.
        /// </summary>
        private float GetScaledPixels(float pixels)
        {
            return pixels / Scale;
        }

        /// <summary>
        /// Cubic ease-in-out that maps the phase from 0..1 onto 0..1. For example, 0.25 doubles to
        /// 0.5 and gives 0.5·0.125 = 0.0625. The midpoint 0.5 gives 0.5. An input of 0.75 gives 1 −
        /// 0.5·0.125 = 0.9375.
        /// </summary>
        private float DefaultInterpolation(float time)
        {
            time = time * 2;
            if (time < 1)
            {
                return 0.5f * MathF.Pow(time, 3);
            }

            return 1 - (0.5f * MathF.Abs(MathF.Pow(2 - time, 3)));
        }

        /// <summary>
        /// Elapsed fires on a timer thread. Posting moves the clock update and the redraw request
        /// onto the captured context. Elapsed time is measured from SignalTime converted to UTC,
        /// minus the UTC start time set by Hidden.
        /// </summary>
        private void OnElapsed(object sender, ElapsedEventArgs e)
        {
            _syncContext.Post(_ =>
            {
                _currentTime = e.SignalTime.ToUniversalTime() - _startTime;
                NeedsUpdate = true;
                RequestUpdate?.Invoke(this, true);
            }, null);
        }

        /// <summary>
        /// Easing curve applied to the raw pulse phase before GetValueForTime. The constructor sets
        /// it to DefaultInterpolation, and callers may replace it.
        /// </summary>
        public Func<float, float> InterpolationFunction { get; set; }

        public bool HasStrokes => _bays.Any();

        /// <summary>
        /// Returns endValue at time 0 and time 1, and the midpoint at 0.5, so the value dips and
        /// then recovers within each cycle. For 40→60: time 0 gives 60, 0.25 gives 40 + 20·0.75 =
        /// 55, 0.5 gives 50, and 1 gives 60.
        /// </summary>
        private float GetValueForTime(float time, float startValue, float endValue)
        {
            var valueChange = endValue - startValue;
            if (time >= 0.5f)
            {
                return startValue + valueChange * time;
            }

            return startValue + valueChange * (1 - time);
        }

        public void Draw(SkiaRenderer skiaRenderer)
        {
            if (Hidden)
            {
                return;
            }
            _skiaRenderer = skiaRenderer;

            skiaRenderer.Canvas.DrawCircle(new SKPoint(0, 0), 10, _bayPaint);

            // drawing range targets in pixels, so need to adjust so they match
            (int fromAlpha, int toAlpha) = (_bayRadius, 60);
            (float fromRadius, float toRadius) = (GetScaledPixels(90), GetScaledPixels(100));
            const int radiusChange = 20;
            float radiusSmall = GetScaledPixels(radiusChange);

            foreach (var bayLocation in _bays)
            {
                var pos3d = new Vector3()
                {
                    X = bayLocation.PositionXYZ[0],
                    Y = bayLocation.PositionXYZ[1],
                    Z = bayLocation.PositionXYZ[2],
                };
                Vector2 pixelPos = new Vector2();
                skiaRenderer.GetPixelPosition(pos3d, out pixelPos, true);
                var center = new SKPoint(pixelPos.X, pixelPos.Y);
                // Converts elapsed time into a phase in 0..1 that repeats every cycle. For
                // example, 2000 ms gives 400/1600 = 0.25, which DefaultInterpolation eases to
                // 0.0625.
                var time = (float)(_currentTime.TotalMilliseconds % _animationDurationMs / _animationDurationMs);
                time = InterpolationFunction(time);

                if (!bayLocation.IsSelected && !bayLocation.IsOccupied)
                {
                    // Draws five concentric white rings that step inwards and grow more opaque.
                    // Ring i runs between alpha 40+20i and 60+20i and between radius (90−20i) and
                    // (100−20i) pixels, all divided by Scale. For i = 4 that is alpha 120–140 and
                    // radius 10–20, so every alpha fits in a byte.
                    for (var i = 0; i < 5; i++)
                    {
                        var alpha = (byte)GetValueForTime(time, fromAlpha + (i * radiusChange), toAlpha + (i * radiusChange));
                        var ringRadius = GetValueForTime(time, fromRadius - (i * radiusSmall), toRadius - (i * radiusSmall));
                        _bayPaint.Color = SKColors.White.WithAlpha(alpha);
                        skiaRenderer.Canvas.DrawCircle(center, ringRadius, _bayPaint);
                    }
                }
                // Every bay gets a marker, including occupied ones. Only the pulse rings depend on
                // state.
                DrawBayMarker(bayLocation, center, skiaRenderer.Canvas, bayLocation.IsSelected);
            }
            NeedsUpdate = false;
        }


        private void DrawBayMarker(CountableOverlayTarget target, SKPoint pixelPos, SKCanvas canvas, bool isSelected = false)
        {
            var distanceText = target.Title;
            var scaledbayRadius = GetScaledPixels(_bayRadius);
            var scaledTextSize = GetScaledPixels(_textSize);
            _textPaint.TextAlign = SKTextAlign.Center;
            // The typeface is looked up on every marker draw.
            _textPaint.Typeface = SKTypeface.FromFamilyName("Oswald", SKFontStyleWeight.Normal, SKFontStyleWidth.Normal, SKFontStyleSlant.Upright);
            _bayPaint.Color = target.Color.ToSKColor();
            _textPaint.Color = QuavitoColors.White.ToSKColor();

            if (isSelected)
            {
                // Selected markers are 1.25 times larger, for example a radius of 50 and a text
                // size of 43.75 pixels, before scaling.
                scaledbayRadius = scaledbayRadius * 1.25f;
                scaledTextSize = GetScaledPixels(_textSize * 1.25f);
            }

            _textPaint.TextSize = scaledTextSize;

            // A bay with an empty title returns here before its circle is drawn. Such a bay shows
            // only its rings, or nothing at all if it is selected or occupied.
            if (string.IsNullOrEmpty(distanceText))
            {
                return;
            }

            var distanceTextMeasure = new SKRect();
            // Rotating the canvas 90° means the screen point (x, y) has coordinates (y, −x) in the
            // rotated system. The circle therefore lands on the same spot while the text runs
            // along the rotated axis. SKAutoCanvasRestore undoes the rotation when the block ends.
            void DrawRotatedTextSoUserDoesNotHaveToRotatePhoneToReadIt()
            {
                using (new SKAutoCanvasRestore(canvas))
                {
                    canvas.RotateDegrees(90);
                    canvas.DrawCircle(new SKPoint(pixelPos.Y, -pixelPos.X), scaledbayRadius, _bayPaint);
                    _textPaint.MeasureText(distanceText, ref distanceTextMeasure);
                    // Shifts the baseline down by the absolute MidY of the measured text, which is
                    // half its height. This centres the centre-aligned text vertically on the
                    // marker.
                    pixelPos = new SKPoint(pixelPos.Y, -pixelPos.X + Math.Abs(distanceTextMeasure.MidY));
                    canvas.DrawText(distanceText, pixelPos, _textPaint);
                }
            }

            //If tablet it's did not rotate the phone, because it's impossible for the user to rotate the tablet with a graphic from the course on it.
            if (_platformHelperService.IsTablet)
            {
                _textPaint.MeasureText(distanceText, ref distanceTextMeasure);
                canvas.DrawCircle(pixelPos, scaledbayRadius, _bayPaint);
                pixelPos = new SKPoint(pixelPos.X, pixelPos.Y + Math.Abs(distanceTextMeasure.MidY));
                canvas.DrawText(distanceText, pixelPos, _textPaint);
            }
            else
            {
                DrawRotatedTextSoUserDoesNotHaveToRotatePhoneToReadIt();
            }
        }

        public object OnTouch(Guid touchEventId, float x, float y, TouchActionType touchActionType)
        {
            // On finger-up, the first unoccupied bay within reach has its own OnTapAction invoked
            // with itself as the argument.
            if (touchActionType == TouchActionType.Up)
            {
                var closestBay = GetClosestBay(x, y);
                closestBay?.OnTapAction?.Invoke(closestBay);
            }
            return null;
        }

        /// <summary>
        /// Projects each bay with the renderer from the last Draw and measures the Euclidean
        /// distance to the absolute touch point. It returns the first bay in list order that lies
        /// within 40 unscaled pixels and is not occupied, not necessarily the nearest one. It
        /// returns null when no bay qualifies.
        /// </summary>
        private CountableOverlayTarget GetClosestBay(float x, float y)
        {
            foreach (var bayLocation in _bays)
            {
                var pos3d = new Vector3()
                {
                    X = bayLocation.PositionXYZ[0],
                    Y = bayLocation.PositionXYZ[1],
                    Z = bayLocation.PositionXYZ[2],
                };
                Vector2 pixelPos = new Vector2();
                _skiaRenderer.GetPixelPosition(pos3d, out pixelPos, true);
                var pixelDistance = Math.Sqrt(Math.Pow(Math.Abs(x) - pixelPos.X, 2) + Math.Pow(Math.Abs(y) - pixelPos.Y, 2));
                if (pixelDistance < _bayRadius && !bayLocation.IsOccupied)
                {
                    return bayLocation;
                }
            }
            return null;
        }

        public void AddMeasurement(DynamicBayLaunchMeasurement launchMeasurement)
        {
            var occupied = launchMeasurement.IsOccupied;
            var pos3d = new Vector3D<Length, Meters>(
              launchMeasurement.BayPosition[0],
              launchMeasurement.BayPosition[1],
              launchMeasurement.BayPosition[2]);

            // A measurement matches an existing bay by BayId, or by position within 0.0005 on
            // every axis. This lets repeated shots from the same spot merge into one marker.
            var existingBay = _bays.FirstOrDefault(o => o.Id == launchMeasurement.BayId || (Math.Abs(o.PositionXYZ[0] - pos3d.X.Value) < 0.0005f && Math.Abs(o.PositionXYZ[1] - pos3d.Y.Value) < 0.0005f && Math.Abs(o.PositionXYZ[2] - pos3d.Z.Value) < 0.0005f));
            if (existingBay != null)
            {
                // Occupancy can only be switched on here, never back off. Once set, it also
                // overrides the bay's colour.
                if (!existingBay.IsOccupied && occupied)
                {
                    existingBay.IsOccupied = true;
                    existingBay.Color = Colors.DynamicBayOccupiedBayColor;
                }
                // Each merged measurement bumps the count and moves the bay to the latest reported
                // position, then triggers a redraw.
                existingBay.Count++;
                existingBay.PositionXYZ = new float[] { (float)pos3d.X, (float)pos3d.Y, (float)pos3d.Z };
                ForceUpdate();
                return;
            }

            var target = new CountableOverlayTarget
            {
                PositionXYZ = new[] { (float)pos3d.X, (float)pos3d.Y, (float)pos3d.Z },
                OverlayAnchor = OverlayAnchor.Site,
                OverlayType = Overlays.OverlayViews.OverlayViewType.DynamicBayPosition,
                Color = occupied ? Colors.DynamicBayOccupiedBayColor : GetColorForIndex(_bays.Count(o => o.OverlayType == Overlays.OverlayViews.OverlayViewType.DynamicBayPosition)),
                IsOccupied = occupied,
                Id = launchMeasurement.BayId,
                OnTapAction = _onTargetTap
            };

            _bays.Add(target);
            ForceUpdate();
        }

        /// <summary>
        /// Drops every bay and requests a redraw. The animation timer keeps running.
        /// </summary>
        public void RemoveAllStokes()
        {
            _bays.Clear();
            ForceUpdate();
        }

        public void SetOnTargetTap(Action<object> onTargetTap)
        {
            _onTargetTap = onTargetTap;
        }

        /// <summary>
        /// Marks the renderer dirty and raises RequestUpdate on the calling thread, unlike the
        /// timer path, which posts through the synchronization context first.
        /// </summary>
        private void ForceUpdate()
        {
            NeedsUpdate = true;
            RequestUpdate?.Invoke(this, NeedsUpdate);
        }

        private Drawing.Color GetColorForIndex(int index)
        {
            return _colors[index % _colors.Length];
        }

        public void Dispose()
        {
            if (_isDisposed)
            {
                return;
            }
            _bayPaint.Dispose();
            // The timer is stopped and unhooked before disposal, so no further ticks post redraw
            // requests.
            _timer.Stop();
            _timer.Elapsed -= OnElapsed;
            _timer.Dispose();
            _textPaint.Dispose();
            _isDisposed = true;
        }
    }
}
