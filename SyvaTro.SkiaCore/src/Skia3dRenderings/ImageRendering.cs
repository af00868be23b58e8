/*
 * Holds one bitmap for drawing on a Skia canvas and can cross-fade from the previous image to a
 * newly loaded one. The bitmap is loaded from a stream, a file or an existing bitmap and passed
 * through Rotate on load. When Animate is on, each load first copies the current image as the
 * transition image. Render draws the new image and then the copy over it, using an alpha taken
 * from an AlphaAnimation, and that animation's end event disposes the copy. Loads, visibility
 * changes and animation ticks set NeedsUpdate and raise RequestUpdate, and Render clears
 * NeedsUpdate.
 */
using System;
using System.IO;
using System.Numerics;
using SkiaSharp;
using SyvaTro.Graphics3D.Skia;
using SyvaTro.SkiaCore.Animations;
using SyvaTro.SkiaCore.Interfaces;
using SyvaTro.SkiaCore.Extensions;

namespace SyvaTro.SkiaCore.Skia3dRenderings
{
    public class ImageRendering : ISkia3dRendering, ISkia2dRendering
    {
        public event EventHandler<bool> RequestUpdate;
        public event EventHandler DimensionsUpdated;

        public bool Animate { get; set; }
        
        /// <summary>
        /// Starts at 1 so a transition image begins fully opaque; its NeedsUpdate ticks are relayed
        /// through SubviewNeedsUpdate as redraw requests for this rendering.
        /// </summary>
        private readonly AlphaAnimation _transitionAnimation;
        private bool _isDisposed;
        
        private SKBitmap _image;
        private SKBitmap _transitionImage;
        
        public ImageRendering()
        {
            _transitionAnimation = new AlphaAnimation
            {
                CurrentValue = 1f,
                AnimationDuration = 0.5
            };
            
            _transitionAnimation.AnimationEnded += TransitionAnimationOnAnimationEnded;
            _transitionAnimation.NeedsUpdate += SubviewNeedsUpdate;
        }

        public void LoadImageFromStream(Stream stream, int rotationDegrees = 0)
        {
            if(_isDisposed) return;
            if (stream == null) return;
            // Must run before the assignment below so that the copy is taken of the image being
            // replaced.
            if (Animate) SetupImageTransitionAnimation();

            (_image, Width, Height) = SKBitmap.Decode(stream).Rotate(rotationDegrees);
            
            // Width and Height were just set from the tuple that Rotate returned, so
            // DimensionsUpdated listeners read those values.
            NeedsUpdate = true;
            RequestUpdate?.Invoke(this, true);
            DimensionsUpdated?.Invoke(this, EventArgs.Empty);
        }

        public void LoadImageFromFilePath(string filePath, int rotationDegrees = 0)
        {
            if(_isDisposed) return;
            if (Animate) SetupImageTransitionAnimation();

            (_image, Width, Height) = SKBitmap.Decode(filePath).Rotate(rotationDegrees);
            
            NeedsUpdate = true;
            RequestUpdate?.Invoke(this, true);
            DimensionsUpdated?.Invoke(this, EventArgs.Empty);
        }
        
        public void LoadImageAsBitmap(SKBitmap bitmap, int rotationDegrees = 0)
        {
            if(_isDisposed) return;
            if (Animate) SetupImageTransitionAnimation();

            (_image, Width, Height) = bitmap.Rotate(rotationDegrees);

            NeedsUpdate = true;
            RequestUpdate?.Invoke(this, true);
            DimensionsUpdated?.Invoke(this, EventArgs.Empty);
        }

        void SetupImageTransitionAnimation()
        {
            // On the first load there is nothing to fade from, so no copy is made and the new
            // image appears at once.
            if (_image == null || _isDisposed) return;
            
            // A copy is needed because _image is reassigned right after this returns; the copy is
            // freed in TransitionAnimationOnAnimationEnded or Dispose.
            _transitionImage = _image.Copy();
            _transitionAnimation.CurrentValue = 1f;
            _transitionAnimation.Update(0f);
        }

        private void SubviewNeedsUpdate(object sender, bool e)
        {
            NeedsUpdate = true;
            RequestUpdate?.Invoke(this, true);
        }
        
        /// <summary>
        /// The field is cleared before disposing, so Render's null check stops drawing the copy
        /// from this point on.
        /// </summary>
        private void TransitionAnimationOnAnimationEnded(object sender, bool e)
        {
            var t = _transitionImage;
            _transitionImage = null;
            t?.Dispose();
        }

        public void Draw(SkiaRenderer skiaRenderer)
        {
            if(_isDisposed) return;
            
            var skCanvas = skiaRenderer.Canvas;
            Render(skCanvas);
        }

        public bool Hidden
        {
            get => _hidden;
            set
            {
                _hidden = value;                
                NeedsUpdate = true;
                RequestUpdate?.Invoke(this, true);
            }
        }

        public bool NeedsUpdate { get; set; }
        public int Width { get; private set; }
        public int Height { get; private set; }

        /// <summary>
        /// Only its alpha matters: Render replaces the alpha of this white colour each frame to
        /// fade the transition bitmap drawn with it.
        /// </summary>
        private readonly SkiaSharp.SKPaint _transitionPaint = new()
        {
            IsAntialias = true,
            Color = SkiaSharp.SKColors.White
        };
        private bool _hidden;
        
        public void Render(SkiaSharp.SKCanvas canvas)
        {
            if(_isDisposed) return;
            if(Hidden) return;

            if (_image != null)
            {
                // The new image goes down first, so the old copy drawn after it covers it with
                // whatever alpha the animation currently gives.
                canvas.DrawBitmap(_image, new SkiaSharp.SKPoint(0f, 0f), null);
                
                if (_transitionImage != null && Animate)
                {                   
                    var alpha = _transitionAnimation?.CurrentValue ?? 0f;
                    // Alpha in 0..1 maps to 0..255 and the byte cast truncates, so 0.5 gives 127.
                    _transitionPaint.Color = _transitionPaint.Color.WithAlpha((byte) (255f * alpha));
                    
                    if (_transitionImage != null)
                        canvas.DrawBitmap(_transitionImage, new SkiaSharp.SKPoint(0f, 0f), _transitionPaint);
                }
            }
            
            // Cleared only after a visible draw, because Hidden returns earlier; the next load,
            // tick or Hidden change sets it again.
            NeedsUpdate = false;
        }

        public float AngleInRadians { get; set; }
        public SKPoint Center { get; set; }
        public float Scale { get; set; }
        public int ZIndex { get; set; } = -1;
        
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Calls after the first do nothing.
            if (_isDisposed) return;

            // Bitmaps, paint and event handlers are released only when called through Dispose();
            // with disposing false only the flag is set.
            if (disposing)
            {
                _image?.Dispose();
                _image = null;

                _transitionImage?.Dispose();
                _transitionImage = null;
                _transitionPaint?.Dispose();
                
                if (_transitionAnimation != null)
                {
                    // Unsubscribing keeps the animation from calling back into this disposed
                    // object.
                    _transitionAnimation.AnimationEnded -= TransitionAnimationOnAnimationEnded;
                    _transitionAnimation.NeedsUpdate -= SubviewNeedsUpdate;
                }
            }

            _isDisposed = true;
        }
    }
}
