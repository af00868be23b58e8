using System;
using SkiaScene;
using SkiaScene.TouchManipulation;
using SyvaTro.AppCore.Views;
using SyvaTro.AppCore.Views.Controls;

namespace SyvaTro.AppCore
{
    /// <summary>
    /// A scene gesture recognizer that responds to render view specific gestures, such as double tap.
    /// </summary>
    public class QuavitoSkiaRenderViewGestureResponder : QuavitoSceneGestureRenderingResponder
    {
        /// <summary>
        /// A property that determines if the zooming gestures should do anything.
        /// </summary>
        public bool EnableZooming { get; set; }

        /// <summary>
        /// A property that determines if the scrolling and flinging gestures should do anything.
        /// </summary>
        public bool EnableScrolling { get;set; }

        /// <summary>
        /// A property that determines if the double tap gesture should do anything.
        /// </summary>
        public bool EnableDoubleTap { get; set; }

        /// <summary>
        /// Initializes the gesture responder.
        /// </summary>
        /// <param name="invalidateViewAction">A hook into the repainting of the visual component.</param>
        /// <param name="skScene">A scene that implements <c cref="ISKScene" />.</param>
        /// <param name="touchGestureRecognizer">Recognizes finger touches on the control's display surface.</param>
        public QuavitoSkiaRenderViewGestureResponder(Action invalidateViewAction, ISKScene skScene,
            ITouchGestureRecognizer touchGestureRecognizer)
            : base(invalidateViewAction, skScene, touchGestureRecognizer)
        {
        }

        /// <inheritdoc /> 
        protected override void TouchGestureRecognizerOnDoubleTap(object sender, TapEventArgs args)
        {
            // All three flags default to false, so a new responder ignores double tap, pan and
            // pinch until each one is switched on.
            if (!this.EnableDoubleTap)
            {
                // Returning here skips the base handler entirely. The flag is read on every event,
                // so toggling it takes effect at the next gesture.
                return;
            }
            base.TouchGestureRecognizerOnDoubleTap(sender, args);
        }

        /// <inheritdoc /> 
        protected override void TouchGestureRecognizerOnPan(object sender, PanEventArgs args)
        {
            // Pan is gated by EnableScrolling; while it is false the scene never receives the pan.
            if (!this.EnableScrolling)
            {
                return;
            }
            base.TouchGestureRecognizerOnPan(sender, args);
        }

        /// <inheritdoc /> 
        protected override void TouchGestureRecognizerOnPinch(object sender, PinchEventArgs args)
        {
            // Pinch is the zoom gesture gated here.
            if (!this.EnableZooming)
            {
                return;
            }
            base.TouchGestureRecognizerOnPinch(sender, args);
        }
    }
}
