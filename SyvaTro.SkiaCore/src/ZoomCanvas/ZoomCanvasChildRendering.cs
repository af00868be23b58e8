/*
 * Draws a scrollable, zoomable grid with axis labels and a fixed set of sample points as a child
 * rendering. SetZoom stores the zoom factor and a scroll offset derived from the scroll view's
 * offset. SetZoom and OnTouch mark NeedsUpdate and raise RequestStartOrStopDrawLoop so the host
 * restarts its loop. Draw clears the canvas, draws vertical and horizontal grid lines with orange
 * ticks and labels, plots the sample points, then clears NeedsUpdate so the loop can pause.
 */
using System;
using System.Collections.Generic;
using SkiaSharp;
using SyvaTro.SkiaCore.Interaction;
using SyvaTro.SkiaCore.Interfaces;

namespace SyvaTro.SkiaCore.ZoomCanvas;

public class ZoomCanvasChildRendering : IChildRendering
{
    private SKPoint _scrollOffset;
    private readonly List<SKPoint> _samplePoints;
    public bool IsVisible { get; set; }

    public event EventHandler<bool> RequestStartOrStopDrawLoop;
    public event EventHandler<bool> RequestUpdate;

    private float _zoomFactor = 1;
    /// <summary>
    /// Grid spacing in pixels at the current zoom, e.g. 50 * 2 = 100.
    /// </summary>
    private float _gridSizeForScale => gridSizePixel * _zoomFactor;
    public string DebugName { get; } = "ZoomCanvas";
    public bool NeedsUpdate { get; private set; } = true;

    /// <summary>
    /// Grid units per cell, so labels step by 0.5.
    /// </summary>
    private float _gridSizeUnit = 0.5f;
    private float gridSizePixel = 50f;
    public float DeviceScale { get; set; } = 2f;
    
    public ZoomCanvasChildRendering()
    {
        // Sample points in grid units.
        _samplePoints = new List<SKPoint>()
        {
            new SKPoint(1.5f, 3.4f),
            new SKPoint(2.5f, 30.4f),
            new SKPoint(3.5f, 13.4f),
            new SKPoint(14.5f, 5.4f),
            new SKPoint(17.5f, 4.4f),
            new SKPoint(19.0f, 9.4f)
        };
    }

    public bool Draw(SKCanvas canvas)
    {
        canvas.Clear();
        int width = canvas.DeviceClipBounds.Width, height = canvas.DeviceClipBounds.Height;

        // C# remainder keeps the dividend's sign: X = -130 with spacing 50 gives -30, so the first
        // line sits 30 px left of the edge.
        float xOffset = _scrollOffset.X % _gridSizeForScale,
            yOffset = _scrollOffset.Y % _gridSizeForScale;

        // For negative scroll, counts cells scrolled past to number the labels: -130 / 50 = -2.6,
        // Ceiling -2, Abs 2, so the first label is 2 * 0.5 = 1. Positive scroll gives 0.
        int offsetIndX = _scrollOffset.X < 0 ? (int)Math.Abs(Math.Ceiling(_scrollOffset.X / _gridSizeForScale)) : 0,
            offsetIndY = _scrollOffset.Y < 0 ? (int)Math.Abs(Math.Ceiling(_scrollOffset.Y / _gridSizeForScale)) : 0;

        // One-pixel line templates, shifted by one spacing on each iteration.
        SKRect rect = new SKRect(xOffset, 0, xOffset + 1, height),
            rect2 = new SKRect(0, yOffset, width, yOffset + 1);

        // Tick marks 5 px wide and 10 px long at the top and left edges.
        SKRect greenRect = new SKRect(xOffset - 2.5f, 0, xOffset + 2.5f, 10),
            greenRect2 = new SKRect(0, yOffset - 2.5f, 10, yOffset + 2.5f);

        SKPaint gray = new SKPaint()
        {
            Color = SKColors.Gray,
            IsAntialias = true
        }, orange = new SKPaint()
        {
            Color = SKColors.Orange,
            IsAntialias = true
        };

        var paint = new SKPaint()
        {
            IsAntialias = true,
            Color = SKColors.Black,
            TextSize = 15,
            IsStroke = false,
            Style = SKPaintStyle.Fill,
            Typeface = SKTypeface.FromFamilyName("sans-serif-condensed")
        };

        SKRect textBounds = default;
        
        // Draws lines until the next would start at or beyond the width, e.g. width 230 with
        // spacing 50 gives lines at i = 0 to 4.
        for (int i = 0; i * _gridSizeForScale < width; i++)
        {
            var offsetByX = i * _gridSizeForScale;
            var rectX = new SKRect(rect.Left + offsetByX, rect.Top, rect.Right + offsetByX, rect.Bottom);
            canvas.DrawRect(rectX, gray);

            var greenRectX = new SKRect(greenRect.Left + offsetByX, greenRect.Top, greenRect.Right + offsetByX,
                greenRect.Bottom);
            canvas.DrawRect(greenRectX, orange);
            
            paint.MeasureText((((offsetIndX + i) * _gridSizeUnit)).ToString(),ref textBounds);
            // Label placed 15 px below the tick.
            canvas.DrawText((((offsetIndX + i) * _gridSizeUnit)).ToString(), greenRect.Left + offsetByX, greenRect.Bottom + 15, paint);
        }

        for (int i = 0; i * _gridSizeForScale < height; i++)
        {
            var offsetByY = i * _gridSizeForScale;

            var rect2Y = new SKRect(rect2.Left, rect2.Top + offsetByY, rect2.Right, rect2.Bottom + offsetByY);
            canvas.DrawRect(rect2Y, gray);


            var greenRect2Y = new SKRect(greenRect2.Left, greenRect2.Top + offsetByY, greenRect2.Right,
                greenRect2.Bottom + offsetByY);
            canvas.DrawRect(greenRect2Y, orange);

            paint.MeasureText((((offsetIndY + i) * _gridSizeUnit)).ToString(),ref textBounds);
            // Label placed 15 px right of the horizontal tick.
            canvas.DrawText((((offsetIndY + i) * _gridSizeUnit)).ToString(), greenRect2.Right + 15, greenRect2.Top + offsetByY, paint);
        }

        DrawSampleData(canvas);
        NeedsUpdate = false; // Stop requesting redraws as soon as the frame has been rendered.
        // Always returns false, the value just set.
        return NeedsUpdate;
    }

    private void DrawSampleData(SKCanvas canvas)
    {
        foreach (var point in _samplePoints)
        {
            // Dot radius grows with zoom.
            var radius = 10 * _zoomFactor;
            // Grid units to pixels, e.g. X 1.5 / 0.5 * 50 = 150 at zoom 1, then shifted by the
            // scroll offset.
            var supposedPoint =
                new SKPoint(point.X / _gridSizeUnit * _gridSizeForScale, point.Y / _gridSizeUnit * _gridSizeForScale);
            supposedPoint = supposedPoint + _scrollOffset;
            canvas.DrawCircle(supposedPoint, radius, new SKPaint() { Color = SKColors.Red, IsAntialias = true });
        }
    }

    /// <summary>
    /// Ignores its arguments and always raises the event with true before marking the next frame as
    /// needed.
    /// </summary>
    void RequestStartOrStopDrawLoopInvoker(object sender, bool b)
    {
        RequestStartOrStopDrawLoop?.Invoke(this, true);
        NeedsUpdate = true;
    }

    public object OnTouch(Guid touchEventId, float x, float y, TouchActionType touchActionType)
    {
        RequestStartOrStopDrawLoopInvoker(this, true);
        return null;
    }

    public void InvalidateCache()
    {
    }

    public int ZIndex { get; }
    public bool Hidden { get; }

    public float AngleInRadians { get; set; }

    public SKPoint Center { get; set; }

    public float Scale { get; set; }

    public void SetZoom(float scrollViewZoomScale, float[] offset)
    {
        _zoomFactor = scrollViewZoomScale;
        // The offset needs at least two entries; each is negated, scaled by DeviceScale and
        // divided by zoom, e.g. 100 * 2 / 2 gives -100.
        _scrollOffset = new SKPoint(-1 * offset[0] * DeviceScale / _zoomFactor, -1 * offset[1] * DeviceScale / _zoomFactor);
        
        RequestStartOrStopDrawLoopInvoker(this, true);
    }

    /// <summary>
    /// Angle, center and scale are ignored; this only calls Draw.
    /// </summary>
    public void Render(SKCanvas canvas, float angleInRadians, SKPoint center, float scale)
    {
        Draw(canvas);
    }

    public virtual void Dispose()
    {
    }
}
