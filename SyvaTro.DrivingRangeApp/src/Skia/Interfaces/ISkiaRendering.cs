using System;
using SkiaSharp;

// ReSharper disable InconsistentNaming
#pragma warning disable CS0067

namespace SyvaTro.DrivingRangeApp.Skia.Interfaces
{
    /// <summary>
    /// Shared contract for every Skia renderer: drawing, touch, visibility and debug info.
    /// </summary>
    public interface ISkiaRendering
    {
        string DebugName { get; set; }

        /// <summary>
        /// This event is invoked whenever the SkiaView detect a need for the view to do an invalidate
        /// on it self and potentially redraw by calling next and display
        /// </summary>
        event EventHandler NeedsDisplayEvent;

#pragma warning disable CA1716 // Identifiers should not match keywords
        /// <summary>
        /// Raised when an animation begins so the view can start redrawing continuously.
        /// </summary>
        event EventHandler BeginAnimationEvent;
        /// <summary>
        /// Raised when an animation ends so the view can stop continuous redraws.
        /// </summary>
        event EventHandler EndAnimationEvent;
#pragma warning restore CA1716 // Identifiers should not match keywords

        /// <summary>
        /// fps is passed through so frame-dependent animation steps can scale with the frame rate.
        /// </summary>
        void Draw(SKCanvas canvas, float fps);

        /// <summary>
        /// Indicate that the view needs to be re-drawn.
        /// Normally it delegates ask to the SkiaView
        /// </summary>
        bool NeedsDisplay { get; }

        /// <summary>
        /// When false, OnTouch does not need to be implemented.
        /// </summary>
        bool EnableTouch { get; set; }

        /// <summary>
        /// If touch is enabled you should implement this method
        /// </summary>
        /// <param name="xRelative">View relative based on the xamarin control</param>
        /// <param name="yRelative">View relative based on the xamarin control</param>
        /// <returns>Depending on the method used we can return whatever we want.</returns>
        object OnTouch(float xRelative, float yRelative);

        /// <summary>
        /// Used for when Skia renderer is shown
        /// </summary>
        void OnWillAppear();

        /// <summary>
        /// Used for when Skia renderer is hiding
        /// </summary>
        void OnWillHide();

        /// <summary>
        /// Indicates if renderer or any of its child renderers is visible
        /// </summary>
        bool IsVisible { get; }

        string GetDebugInfo();

        bool IsDebugEnabled { get; set; }

        /// <summary>
        /// Clears cached drawing data so the next draw rebuilds it.
        /// </summary>
        void InvalidateCache();
    }
}
