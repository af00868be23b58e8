/*
 * Hosts OpenGL ES 2 drawing in an opaque texture view with 8-bit RGBA, no depth buffer and an
 * 8-bit stencil buffer, and hands each frame to the renderer it is given.
 */
using Android.Content;
using Android.Opengl;
using SkiaSharp.Views.Android;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia.TMSkiaTextureView
{
    public class TMSKGLTextureView : GLTextureView
    {
        readonly TMSKGLTextureViewRenderer _renderer;

        public TMSKGLTextureView(Context context, TMSKGLTextureViewRenderer renderer) : base(context)
        {
            _renderer = renderer;
            Initialize();
        }

        void Initialize()
        {
            SetEGLContextClientVersion(2);
            SetEGLConfigChooser(8, 8, 8, 8, 0, 8);
   
            SetOpaque(true);

            SetRenderer(_renderer);
            // Frames draw only when a render is requested, not continuously.
            RenderMode = Rendermode.WhenDirty;
        }
    }
}
