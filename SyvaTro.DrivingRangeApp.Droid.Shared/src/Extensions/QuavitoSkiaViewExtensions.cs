/*
 * Zooms a Skia render view by one step up or down. Each step is a twelfth of the view's zoom
 * range. A result that would pass the range is clamped to the nearer limit.
 */
using System;
using SyvaTro.AppCore.Platforms.Android.SkiaRenderViews;
using SyvaTro.DrivingRangeApp.Models.SelectableViews;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions
{
    public static class QuavitoSkiaViewExtensions
    {
        public static void ZoomSkiaView(this QuavitoSkiaRenderView skiaRenderView, MenuType zoomType)
        {
            var max = skiaRenderView.MaxZoomLevel;
            var min = skiaRenderView.MinZoomLevel;
            // For example, with a minimum of 1 and a maximum of 4 the step is 0.25, so zooming in
            // from 3.9 would give 4.15 and is clamped to 4.
            var stepSize = (max - min) / 12;

            float next;
            Func<bool> overOrUnder;
            float edgeValue;
            switch (zoomType)
            {
                case MenuType.ZoomIn:
                    next = skiaRenderView.GetZoom() + stepSize;
                    // The check reads next when it is called, which is after the switch has set
                    // it.
                    overOrUnder = () => next > max;
                    edgeValue = max;
                    break;
                case MenuType.ZoomOut:
                    next = skiaRenderView.GetZoom() - stepSize;
                    overOrUnder = () => next < min;
                    edgeValue = min;
                    break;
                default:
                    // Only the two zoom menu types are handled; any other menu type throws.
                    throw new NotSupportedException($"{zoomType} is not supported in {nameof(ZoomSkiaView)}");
            }

            if (overOrUnder())
            {
                skiaRenderView.SetZoom(edgeValue);
                return;
            }

            skiaRenderView.SetZoom(next);
        }
    }
}
