/*
 * Draws a single filled yellow circle of radius 1, in the plane's units, at the site location of
 * the assigned Bay. It lies on a plane spanned by the X and Z axes. Assigning Bay marks the
 * renderer dirty and raises RequestUpdate. Draw reads Bay.SiteLocation, so a Bay must be set
 * before any Draw while the renderer is not hidden.
 */
using System;
using SkiaSharp;
using System.Numerics;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Graphics3D.Skia;
using SyvaTro.SkiaCore.Interfaces;

namespace SyvaTro.DrivingRangeApp.Skia.Renderers
{
    public class BayRenderer : ISkia3dRendering
    {
        private bool _isDisposed;
        private Bay _bay;
        private readonly SKPath _bayPath = new SKPath();

        private readonly SKPaint _bayPaint = new SKPaint
        {
            Color = SKColors.Yellow,
            Style = SKPaintStyle.Fill,
            IsAntialias = true
        };

        public int ZIndex { get; } = 1;
        public bool Hidden { get; set; }

        public bool NeedsUpdate { get; set; }

        public float AngleInRadians { get; set; }

        public SKPoint Center { get; set; }

        public float Scale { get; set; }

        public Bay Bay
        {
            get=> _bay;
            set
            {
                _bay = value;
                NeedsUpdate = true;
                RequestUpdate?.Invoke(this, true);
            } 
        }
        
        public event EventHandler<bool> RequestUpdate;

        public void Draw(SkiaRenderer skiaRenderer)
        {
            if (Hidden)
            {
                return;
            }
            
            var pos = Bay.SiteLocation;
            var pos3d = new Vector3((float)pos.X, (float)pos.Y, (float)pos.Z);
            // Draws on the plane through the bay's position spanned by the X and Z axes. The
            // circle's centre (0, 0) is that position.
            using (skiaRenderer.DrawOnPlane(pos3d, new Vector3(1,0,0), new Vector3(0,0,1)))
            {
                // The path is reused across frames, so it is cleared before the circle is added
                // again.
                _bayPath.Reset();
                _bayPath.AddCircle(0, 0, 1, SKPathDirection.Clockwise);
                skiaRenderer.Canvas.DrawPath(_bayPath, _bayPaint);
                NeedsUpdate = false;
            }
        }

        #region IDispose implementation

        public void Dispose()
        {
            // Repeated calls do nothing. Both the path and the paint are released.
            if(_isDisposed){
                return;
            }
            _bayPath.Dispose();
            _bayPaint.Dispose();
            _isDisposed = true;
        }
        #endregion
    }
}
