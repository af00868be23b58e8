/*
 * Paints each GL frame by running the base paint step, then passing the surface canvas and the
 * loop's frames-per-second constant to Rendering. While Rendering is null, only the base step
 * runs.
 */
using SkiaSharp;
using SkiaSharp.Views.Android;
using SyvaTro.DrivingRangeApp.Skia.Interfaces;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia.TMSkiaTextureView
{
    public class TMSKGLTextureViewRenderer : HerpRenderer
    {
        public ISkiaRendering Rendering { get; set; }

        protected override void OnPaintSurface(SKPaintGLSurfaceEventArgs e)
        {
            base.OnPaintSurface(e);

            Rendering?.Draw(e.Surface.Canvas, SkiaRenderLoopController.FRAMES_PER_SECOND);
        }
    }
}
