using System;
using SkiaSharp;

namespace SyvaTro.SkiaCore.Interfaces
{
    /// <summary>
    /// A rendering held by a scene renderer, drawn in ascending ZIndex with the scene's current
    /// angle, center and scale.
    /// </summary>
    public interface IChildRendering : IDisposable
    {
        /// <summary>
        /// Raised with true when the rendering wants the scene to draw again.
        /// </summary>
        event EventHandler<bool> RequestUpdate;

        int ZIndex { get; }
        bool Hidden { get; }
        bool NeedsUpdate { get; }
        float AngleInRadians { get; set; }
        SKPoint Center { get; set; }
        float Scale { get; set; }
    }
}
