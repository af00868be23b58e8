using System;

namespace SyvaTro.SkiaCore.Interfaces
{
    /// <summary>
    /// Something a render loop draws while it is visible and needs an update.
    /// </summary>
    public interface IRenderLoopChild : IDisposable
    {
        /// <summary>
        /// Raised with true to ask the loop to run, or false to let it stop.
        /// </summary>
        event EventHandler<bool> RequestStartOrStopDrawLoop;

        string DebugName { get; }
        bool NeedsUpdate { get; set; }
        bool IsVisible { get; set; }

        /// <summary>
        /// Drops anything cached, so the next frame is drawn from scratch.
        /// </summary>
        void InvalidateCache();
    }
}
