using System;
using SkiaSharp;

namespace SyvaTro.SkiaCore.Interfaces
{
    /// <summary>
    /// The renderer of a scene view: draws its child renderings and passes touches on.
    /// </summary>
    public interface ISkiaSceneBaseRenderer : IRenderLoopChild, ITouchable
    {
        /// <summary>
        /// Raised when the size or the region of interest changes.
        /// </summary>
        event EventHandler<bool> RequestLayout;

        bool DrawDebug { get; set; }

        /// <summary>
        /// The part of the canvas that the view should keep in sight; null for all of it.
        /// </summary>
        SKRect? RegionOfInterest { get; set; }

        SKSize CanvasSize { get; set; }

        void Render(SKCanvas canvas, float angleInRadians, SKPoint center, float scale);
    }
}
