/*
 * Draws a scrolling debug timeline in which each registered lane gets a horizontal band and its
 * events appear as labelled rounded boxes, placed by start time and duration relative to the
 * current clock. Add registers a lane, and its handler stores each new event in that lane's list
 * and asks for the draw loop to start. Each Draw clears the canvas, draws every stored event,
 * drops events whose box has scrolled fully past the left edge, then overlays tick marks and the
 * now marker. Draw returns NeedsUpdate, so drawing continues while any lane holds events. Render
 * forwards to Draw and ignores angle, center and scale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;
using SyvaTro.AppCore.Extensions.EventTimeline.Lanes;
using SyvaTro.AppCore.Extensions.EventTimeline.Models;
using SyvaTro.SkiaCore.Interaction;
using SyvaTro.SkiaCore.Interfaces;

namespace SyvaTro.SkiaCore.Skia3dRenderings
{
    public class TimelineDebugChildRendering : IChildRendering
    {
        private readonly Dictionary<ITimelineLane, List<ITimelineEvent>> _lanes = new Dictionary<ITimelineLane, List<ITimelineEvent>>();

        public string DebugName => "TimelineDebugRendering";

        /// <summary>
        /// True when at least one lane still holds an event.
        /// </summary>
        public bool NeedsUpdate => _lanes?.Any(l => l.Value.Any()) == true;

        /// <summary>
        /// Width of the visible window; Draw truncates it to whole seconds, giving one tick per
        /// second.
        /// </summary>
        public TimeSpan Period { get; set; } = TimeSpan.FromSeconds(30);

        /// <summary>
        /// Offset of "now" from the left edge; events starting at the current time are drawn here,
        /// rounded to whole seconds.
        /// </summary>
        public TimeSpan NowMarker { get; set; } = TimeSpan.FromSeconds(5);

        /// <summary>
        /// Fraction of the clip height used for ticks, lanes and the marker.
        /// </summary>
        public float DrawingHeight { get; set; } = 1f;

        public float AngleInRadians { get; set; }
        public SKPoint Center { get; set; }
        public float Scale { get; set; }


        public bool IsVisible { get; set; }

        public event EventHandler<bool> RequestStartOrStopDrawLoop;
        public event EventHandler<bool> RequestUpdate;

        public int ZIndex { get; }
        public bool Hidden { get; }

        public bool Draw(SKCanvas canvas)
        {
            int cw = canvas.DeviceClipBounds.Width;
            int ch = (int)(canvas.DeviceClipBounds.Height * DrawingHeight);
            int ticks = (int)Period.TotalSeconds;

            var now = DateTime.Now;

            canvas.Clear();
            var laneIndex = 0;
            foreach (var lane in _lanes)
            {
                // Iterating a copy lets events be removed from the lane's own list inside the
                // loop.
                foreach (var evt in lane.Value.ToList())
                {
                    if (!DrawEvent(canvas, cw, ch, ticks, evt, now, laneIndex))
                    {
                        lane.Value.Remove(evt);
                    }
                }

                laneIndex++;
            }

            DrawTicks(canvas, cw, ch, ticks);
            DrawNowMarker(canvas, cw, ch, ticks);
            return NeedsUpdate;
        }

        /// <summary>
        /// Returns false when the event ended long enough ago that its box lies entirely left of
        /// the canvas, which tells Draw to discard it.
        /// </summary>
        protected virtual bool DrawEvent(SKCanvas canvas, int cw, int ch, int ticks, ITimelineEvent evt, DateTime now, int laneIndex)
        {
            // Integer pixels per second, e.g. a width of 900 with 30 ticks gives 30. Lanes share
            // the height below a 30 px top margin equally.
            int tickWidth = cw / ticks;
            int yStart = 30;
            int laneHeight = (ch - yStart) / _lanes.Count;

            // Example with 30 px per second and a 5 s now marker: an event that started 2 s ago
            // and lasts 4 s spans x 90 to 210, while one that ended more than 5 s ago gets an xEnd
            // below zero.
            double x = tickWidth * Math.Round(NowMarker.TotalSeconds, MidpointRounding.AwayFromZero);
            x += tickWidth * (evt.StartTime - now).TotalSeconds;

            int y = yStart + (laneIndex * laneHeight);
            double xEnd = x + (tickWidth * evt.Duration.TotalSeconds);
            int yEnd = y + laneHeight;

            if (xEnd < 0)
            {
                return false;
            }

            SKRect bounds = new SKRect((float)x, y, (float)xEnd, yEnd);

            var cornerRadius = new SKSize(10, 10);
            canvas.DrawRoundRect(bounds, cornerRadius, new SKPaint
            {
                IsAntialias = true,
                Color = SKColors.White,
                Style = SKPaintStyle.Fill
            });
            canvas.DrawRoundRect(bounds, cornerRadius, new SKPaint
            {
                IsAntialias = true,
                Color = SKColors.DarkGray,
                Style = SKPaintStyle.Stroke,
                StrokeWidth = 4
            });

            var textPaint = new SKPaint
            {
                IsAntialias = true,
                Color = SKColors.Black,
                TextSize = 30f,
                IsStroke = false,
                Style = SKPaintStyle.Fill,
                Typeface = SKTypeface.FromFamilyName("sans-serif-condensed")
            };

            SKRect measuredText = new SKRect();
            textPaint.MeasureText(evt.Title, ref measuredText);

            canvas.Save();
            // Clipping to the box keeps long titles inside it; Restore removes the clip before
            // later drawing.
            canvas.ClipRoundRect(new SKRoundRect(bounds, cornerRadius.Width, cornerRadius.Height), SKClipOperation.Intersect);
            canvas.DrawText(evt.Title, (float)x + 10, yEnd - 10 - measuredText.Height, textPaint);
            canvas.Restore();

            return true;
        }

        /// <summary>
        /// Draws a 4 px translucent bar over the full drawing height, using the same rounding as
        /// DrawEvent so it lines up with events starting now.
        /// </summary>
        protected virtual void DrawNowMarker(SKCanvas canvas, int cw, int ch, int ticks)
        {
            int tickWidth = cw / ticks;
            float x = tickWidth * (float)Math.Round(NowMarker.TotalSeconds, MidpointRounding.AwayFromZero);
            int y = 0;
            int innerWidth = 4;
            int innerHeight = ch;

            canvas.DrawRect(x, y, innerWidth, innerHeight, new SKPaint
            {
                IsAntialias = false,
                Color = new SKColor(200, 200, 200, 200)
            });
        }

        protected virtual void DrawTicks(SKCanvas canvas, int cw, int ch, int ticks)
        {
            int yMargin = 5;
            int tickWidth = cw / ticks;
            int tickWidthInner = 2;
            int tickHeightInner = 10;
            int tickHeight = 20;

            // Ticks 0 through ticks inclusive are drawn, once along the top edge and once along
            // the bottom.
            for (int i = 0; i <= ticks; i++)
            {
                // The tick at the now marker's second is skipped because the marker bar covers
                // that spot.
                if (Math.Abs(i - NowMarker.TotalSeconds) < 0.1)
                {
                    continue;
                }
                int x = i * tickWidth;
                int y = yMargin;
                // Every tenth second gets a tick twice as wide and twice as tall.
                int innerWidth = i % 10 == 0 ? tickWidthInner * 2 : tickWidthInner;
                int innerHeight = i % 10 == 0 ? tickHeight : tickHeightInner;

                canvas.DrawRect(x, y, innerWidth, innerHeight, new SKPaint
                {
                    IsAntialias = false,
                    Color = new SKColor(255, 255, 255, 200)
                });

                y = ch - innerHeight - yMargin;

                canvas.DrawRect(x, y, innerWidth, innerHeight, new SKPaint
                {
                    IsAntialias = false,
                    Color = new SKColor(255, 255, 255, 200)
                });
            }
        }

        public object OnTouch(Guid touchEventId, float x, float y, TouchActionType touchActionType)
        {
            return null;
        }

        public void InvalidateCache()
        {
        }

        /// <summary>
        /// Dictionary.Add throws for a lane that is already registered. The handler captures the
        /// lane, so each event lands in its own lane's list.
        /// </summary>
        public void Add(ITimelineLane lane)
        {
            _lanes.Add(lane, new List<ITimelineEvent>());

            lane.EventAdded += (sender, evt) =>
            {
                _lanes[lane].Add(evt);
                RequestStartOrStopDrawLoop?.Invoke(this, true);
            };
        }

        public void Render(SKCanvas canvas, float angleInRadians, SKPoint center, float scale)
        {
            Draw(canvas);
        }

        public virtual void Dispose()
        {
        }
    }
}
