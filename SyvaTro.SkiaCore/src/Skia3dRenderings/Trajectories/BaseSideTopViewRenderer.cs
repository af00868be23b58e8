/*
 * Holds the shared axis, tick, grid and trajectory paint state for side and top trajectory views,
 * and keeps the horizontal axis extent in step with the loaded trajectories. Each setter stores
 * its value, restyles paints where needed and calls RequestUpdateInvoker so the change shows on
 * the next redraw. UpdateMax scans TrajectoryRenderings for the furthest X and rounds it into
 * MaxX, whose setter fires the MaxXChanged hook. Draw only records where the world origin lands on
 * screen in OriginPixelPos, for derived drawing code. Dispose releases the paints, the dash effect
 * and any TrajectoryPaths.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using SkiaSharp;
using SyvaTro.Api.Measures;
using SyvaTro.Api.Measures.Units;
using SyvaTro.Graphics3D.Skia;
using SyvaTro.SkiaCore.Trajectories;

namespace SyvaTro.SkiaCore.Skia3dRenderings.Trajectories
{
    public class BaseSideTopViewRenderer : TrajectoryRenderer
    {
        #region Constructor

        #endregion

        #region Public methods

        /// <summary>
        /// Projects the world origin through the renderer so derived classes can place axes
        /// relative to it; OriginPixelPos stays SKPoint.Empty until this has run once.
        /// </summary>
        public override void Draw(SkiaRenderer skiaRenderer)
        {
            skiaRenderer.GetPixelPosition(Vector3.Zero, out var worldOriginPixelPos);
            OriginPixelPos = new SKPoint(worldOriginPixelPos.X, worldOriginPixelPos.Y);
        }

        /// <summary>
        /// The collection is emptied first so UpdateMax sees no trajectories and brings MaxX back
        /// to MinX.
        /// </summary>
        public virtual void ClearAndUpdate()
        {
            TrajectoryRenderings.Clear();
            UpdateMax();
        }

        public virtual void UpdateMax()
        {
            // With no renderings MaxX falls to MinX and a redraw is requested; execution then
            // continues through the aggregation below, where the empty sequence leaves the seed of
            // 0.
            if (!TrajectoryRenderings.Items.Any())
            {
                MaxX = MinX;
                RequestUpdateInvoker();
            }

            // Takes the largest X of each rendering, then folds those from a seed of 0, comparing
            // them as Measure<Length, Meters> and converting the winner back to float through
            // double, so a set whose X values are all negative yields 0.
            var maxOriginalX = TrajectoryRenderings.Items.Select(rendering => rendering.Positions.Max(x => x.Position.X))
                .Aggregate(0f, (current, maxX) => (float) (double) (maxX > (Measure<Length, Meters>) current ? maxX : (Measure<Length, Meters>) current));
            // Clamps to MinX and rounds up to the next multiple of 20: a furthest X of 133.4 gives
            // ceil(6.67) = 7, so MaxX becomes 140, while 85 is lifted to MinX 100 and stays 100.
            // Each of the two assignments runs the MaxXChanged hook.
            MaxX = maxOriginalX < MinX ? MinX : maxOriginalX;
            MaxX = (float)System.Math.Ceiling(MaxX / 20) * 20;

            RequestUpdateInvoker();
        }

        public virtual void SetContrastMode(bool isContrasMode)
        {
            _isContrastMode = isContrasMode;

            // In contrast mode the axes, ticks and grid use MainColorContrastMode at alpha 125,
            // while tick labels and the trajectory stay opaque. In normal mode these use
            // MainColor, except the grid, which is half transparent, and the trajectory, which
            // takes TrajectoryColor.
            XAxisPaint.Color = _isContrastMode ? MainColorContrastMode.WithAlpha(125) : MainColor;
            YAxisPaint.Color = _isContrastMode ? MainColorContrastMode.WithAlpha(125) : MainColor;
            TickPaint.Color = _isContrastMode ? MainColorContrastMode.WithAlpha(125) : MainColor;
            TickValuePaint.Color = _isContrastMode ? MainColorContrastMode : MainColor;
            YGridPaint.Color = _isContrastMode ? MainColorContrastMode.WithAlpha(125) : MainColor.WithAlpha(125);
            TrajectoryPaint.Color = _isContrastMode ? MainColorContrastMode : TrajectoryColor;

            RequestUpdateInvoker();
        }

        public virtual void SetShowCarry(bool showCarry)
        {
            ShowCarry = showCarry;
            RequestUpdateInvoker();
        }

        public virtual void SetUnitFactor(double unitFactor)
        {
            UnitFactor = (float) unitFactor;
            RequestUpdateInvoker();
        }

        /// <summary>
        /// Returns SKRect.Empty, meaning no region of interest, unless a derived view overrides it.
        /// </summary>
        public virtual SKRect GetRegionOfInterestWithRenderer(Graphics3D.Renderer renderer)
        {
            return SKRect.Empty;
        }

        #endregion

        #region Private methods

        #endregion

        #region Protected methods

        /// <summary>
        /// Empty hook called by the MaxX setter on every assignment, letting derived views react to
        /// a new axis extent.
        /// </summary>
        protected virtual void MaxXChanged()
        {
        }

        #endregion

        #region Properties

        public bool IsContrastMode => _isContrastMode;
        public bool ShowCarry { get; set; }

        #region measurements regionofinterest

        protected float RegionOfInterestMargin = 5;

        #endregion

        #region Base variables

        protected SKPoint OriginPixelPos { get; private set; } = SKPoint.Empty;

        /// <summary>
        /// Divided by Scale, so the tick length in drawing units shrinks as Scale grows; the
        /// default of 40 with Scale 2 gives 20.
        /// </summary>
        protected float TickLength => TickDefaultLength / Scale;

        public SKColor MainColor { get; set; } = SKColors.White;

        public SKColor MainColorContrastMode { get; set; } = SKColors.Black;

        public SKPoint ShadowOffset = new SKPoint(1, 1);
        public float TickDefaultLength { get; set; } = 40;
        public float UnitFactor { get; set; } = 1;

        #endregion

        #region Axis

        public float MinX { get; set; } = 100;

        public float MinY { get; set; } = 40;

        public float MaxX
        {
            // The getter never reports less than MinX, even when a smaller value was stored.
            get => _maxX > MinX ? _maxX : MinX;
            set
            {
                _maxX = value;
                MaxXChanged();
            }
        }

        public float MaxY
        {
            // Same floor for the vertical extent, against MinY; unlike MaxX, setting it fires no
            // hook.
            get => _maxY > MinY ? _maxY : MinY;
            set => _maxY = value;
        }

        public SKPaint XAxisPaint { get; set; } = new SKPaint
        {
            IsAntialias = true,
            Color = SKColors.White,
            StrokeWidth = 2,
            IsStroke = true
        };

        public SKPaint YAxisPaint { get; set; } = new SKPaint
        {
            IsAntialias = true,
            Color = SKColors.White,
            StrokeWidth = 3,
            IsStroke = true
        };

        public ScalableTextPaint TextPaint { get; } = new ScalableTextPaint
        {
            IsAntialias = true,
            Color = SKColors.White,
            TextSize = 30,
            IsStroke = false,
            Style = SKPaintStyle.Fill,
            Typeface = SKTypeface.FromFamilyName("sans-serif-condensed")
        };

        #endregion

        #region YGrid

        public SKPaint YGridPaint { get; set; } = new SKPaint
        {
            IsAntialias = true,
            Color = SKColors.White.WithAlpha(125),
            StrokeWidth = 2,
            IsStroke = true
        };

        /// <summary>
        /// Dashes of 10 units on and 10 off, started with a phase of 20.
        /// </summary>
        public SKPathEffect YGridPathEffect { get; set; } = SKPathEffect.CreateDash(new[] { 10f, 10f }, 20);
        public bool DrawDebug { get; set; } = true;

        #endregion

        #region Ticks

        public SKPaint TickPaint { get; set; } = new SKPaint
        {
            IsAntialias = true,
            Color = SKColors.White,
            StrokeWidth = 2,
            IsStroke = true
        };

        public SKPaint TickValuePaint { get; set; } = new SKPaint
        {
            IsAntialias = true,
            Color = SKColors.White
        };

        public List<Tick> TickPositionXAxis { get; set; }
        public List<Tick> TickPositionYAxis { get; set; }

        #endregion

        #region Trajectory

        private bool _isContrastMode;
        private float _maxX;
        private float _maxY;
        public List<SKPath> TrajectoryPaths { get; set; }

        public SKPaint TrajectoryPaint { get; set; } = new SKPaint
        {
            IsAntialias = true,
            Color = SKColors.White,
            StrokeWidth = 7,
            IsStroke = true,
            StrokeJoin = SKStrokeJoin.Round,
            StrokeCap = SKStrokeCap.Round
        };

        #endregion

        #endregion

        #region IDisposable & Co

        private bool _isDisposed;

        public override void Dispose()
        {
            base.Dispose();
            // The base class is disposed before this guard, so only the resources below are
            // protected against a second call.
            if (_isDisposed) return;
            YGridPathEffect?.Dispose();
            XAxisPaint?.Dispose();
            YAxisPaint?.Dispose();
            TextPaint?.Dispose();
            YGridPaint?.Dispose();
            TickPaint?.Dispose();
            TickValuePaint?.Dispose();
            TrajectoryPaint?.Dispose();
            if (TrajectoryPaths != null)
            {
                foreach (var trajectoryPath in TrajectoryPaths)
                {
                    trajectoryPath.Dispose();
                }
            }

            _isDisposed = true;
        }

        #endregion
    }
}
