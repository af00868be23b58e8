/*
 * Draws a hit area as a polygon from the model's points, filled at low alpha and outlined with a
 * rounded dashed stroke, inside a centred horizontal wrapper. UpdateShapeRotation stores a
 * rotation for the image orientation. Update then sizes the wrapper and this view to the rotated
 * bounding box and passes the scale and rotation to the polygon, so Update must follow any
 * rotation change. SetSelected swaps both colours.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Skia.Overlays.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;
using SyvaTro.DrivingRangeApp.Skia.Helper;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia.ViewOverlays
{
    public class HitAreaView : BaseOverlayView, IClickableOverlayView
    {
        private PolygonInnerView _hitArea;
        private LinearLayout _wrapperLayout;

        private double _shapeRotation;
        /// <summary>
        /// Multiplier margin: each rotated dimension grows by five percent, so 40 becomes 42.
        /// </summary>
        const double _fittingFactor = 0.05;

        public HitAreaView(Context context, OverlayViewModel overlayViewModel) : base(overlayViewModel, context)
        {
            LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            SetGravity(GravityFlags.Center);

            _wrapperLayout = new LinearLayout(context) { Orientation = Orientation.Horizontal };
            _wrapperLayout.LayoutParameters = LayoutParameters;
            _wrapperLayout.SetGravity(GravityFlags.Center);
            // With clipping off, the inner view's rotated path can draw outside its own unrotated
            // bounds, because Draw rotates the canvas rather than the view.
            _wrapperLayout.SetClipChildren(false);
            AddView(_wrapperLayout);

            _hitArea = new PolygonInnerView(context, overlayViewModel.Points);
            _wrapperLayout.AddView(_hitArea);
        }

        public void SetSelected(bool selected)
        {
            _hitArea.StrokeColor = selected
            ? Colors.SelectedHitAreaBorderColor.ToAndroidColor()
            : Colors.HitAreaBorderColor.ToAndroidColor();

            _hitArea.FillColor = selected
            ? Colors.SelectedHitAreaBorderColor.ToAndroidColor(alpha: 30)
            : Colors.HitAreaBorderColor.ToAndroidColor(alpha: 30);
        }

        /// <summary>
        /// Finds the axis-aligned box of the rectangle turned by _shapeRotation as |w cos| + |h
        /// sin| by |w sin| + |h cos|, truncated to whole pixels, with negative sizes taken as their
        /// absolute values. For example, 100 by 40 at minus 90 degrees gives 40 by 100; the fitting
        /// factor then makes it 42 by 105, returned as a Rect at the origin.
        /// </summary>
        public Rect Update(float width, float height, float scaleX, float scaleY)
        {
            var absWidth = (int)Math.Abs(width);
            var absHeight = (int)Math.Abs(height);
            // The rotated box's width and height in pixels.
            var rotatedWidth = (int)(Math.Abs(absWidth * Math.Cos(_shapeRotation)) + Math.Abs(absHeight * Math.Sin(_shapeRotation)));
            var rotatedHeight = (int)(Math.Abs(absWidth * Math.Sin(_shapeRotation)) + Math.Abs(absHeight * Math.Cos(_shapeRotation)));
            rotatedWidth = (int)(rotatedWidth * (1 + _fittingFactor));
            rotatedHeight = (int)(rotatedHeight * (1 + _fittingFactor));
            // The wrapper takes the rotated box while the polygon keeps the unrotated size. The
            // wrapper's centre gravity lines up both centres, so rotating about the polygon's
            // centre stays inside the box.
            _wrapperLayout.LayoutParameters = new RelativeLayout.LayoutParams(rotatedWidth, rotatedHeight);
            _hitArea.LayoutParameters = new LinearLayout.LayoutParams(absWidth, absHeight);
            _hitArea.ShapeRotationDeg = (float)MathHelper.RadiansToDegrees(_shapeRotation);
            _hitArea.ScalingX = scaleX;
            _hitArea.ScalingY = scaleY;
            _hitArea.Invalidate();
            LayoutParameters = new FrameLayout.LayoutParams(rotatedWidth, rotatedHeight);

            return new Rect(0, 0, rotatedWidth, rotatedHeight);
        }


        /// <summary>
        /// Only normalUp (minus 90 degrees) and normalDown (180 degrees) set a rotation; every
        /// other orientation keeps whatever value was stored before, which is 0 if none was.
        /// </summary>
        public void UpdateShapeRotation(SkiaScrollViewImageOrientation currentImageOrientation)
        {
            switch (currentImageOrientation)
            {
                case SkiaScrollViewImageOrientation.normalUp:
                    _shapeRotation = -Math.PI / 2;
                    break;
                case SkiaScrollViewImageOrientation.normalDown:
                    _shapeRotation = Math.PI;
                    break;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _hitArea?.Dispose();
                _wrapperLayout?.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Inner view that rebuilds one closed path from the points on every draw. The points pass
        /// once through SkiaHelper.ResetCoordinateSystem at construction, and each coordinate is
        /// then multiplied by ScalingX or ScalingY.
        /// </summary>
        private class PolygonInnerView : View
        {
            private readonly List<System.Numerics.Vector3> _points;
            private readonly Path _path;
            private Android.Graphics.Color _strokeColor = Colors.HitAreaBorderColor.ToAndroidColor();
            private Android.Graphics.Color _fillColor = Colors.HitAreaBorderColor.ToAndroidColor(alpha: 30);

            public float ScalingX { get; internal set; }
            public float ScalingY { get; internal set; }
            public float ShapeRotationDeg { get; set; }

            /// <summary>
            /// A width set here lasts only until the next colour change, because UpdatePaint
            /// rebuilds Stroke at 3 dp.
            /// </summary>
            public float StrokeWidth
            {
                get => Stroke?.StrokeWidth ?? 0;
                set => Stroke.StrokeWidth = value;
            }

            public Paint Fill { get; private set; }
            public Paint Stroke { get; private set; }

            public Android.Graphics.Color StrokeColor
            {
                get => _strokeColor;
                set
                {
                    _strokeColor = value;
                    UpdatePaint();
                }
            }

            public Android.Graphics.Color FillColor
            {
                get => _fillColor;
                set
                {
                    _fillColor = value; 
                    UpdatePaint();
                }
            }

            public PolygonInnerView(Context context, List<System.Numerics.Vector3> points) : base(context)
            {
                _points = SkiaHelper.ResetCoordinateSystem(points);
                _path = new Path();
                UpdatePaint();
            }

            public override void Draw(Canvas canvas)
            {
                // A null or empty list draws nothing. ScalingX and ScalingY are 0 until Update
                // sets them, so before then every point maps to the origin.
                if (_points == null || _points.Count < 1)
                    return;

                canvas.Save();
                _path.Reset();
                _path.MoveTo(_points[0].X * ScalingX, _points[0].Y * ScalingY);

                for (int i = 1; i < _points.Count; i++)
                    _path.LineTo(_points[i].X * ScalingX, _points[i].Y * ScalingY);
                
                _path.Close();
                // Rotating the canvas about the view's centre turns the path without changing the
                // view's layout size. Save and Restore keep the rotation from reaching any other
                // drawing on the same canvas.
                canvas.Rotate(ShapeRotationDeg, Width / 2f, Height / 2f);
                canvas.DrawPath(_path, Fill);
                canvas.DrawPath(_path, Stroke);
                canvas.Restore();
            }

            void UpdatePaint()
            {
                Fill = new Paint
                {
                    AntiAlias = true,
                    Color = FillColor
                };

                Stroke = new Paint
                {
                    AntiAlias = true,
                    Color = StrokeColor
                };

                Stroke.SetStyle(Paint.Style.Stroke);
                Stroke.StrokeCap = Paint.Cap.Round;
                Stroke.StrokeWidth = (int)Conversions.DpToPx(3f, View: this);

                // Dashes are 10 dp on and 15 dp off, each truncated to whole pixels, and the
                // pattern starts 1 pixel in.
                Stroke.SetPathEffect(new DashPathEffect(new float[] { (int)Conversions.DpToPx(10f, this), (int)Conversions.DpToPx(15f, this) }, 1));

                Invalidate();
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    Fill?.Dispose();
                    Stroke?.Dispose();
                    _path?.Dispose();
                }
                base.Dispose(disposing);
            }
        }
    }
}
