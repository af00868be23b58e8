/*
 * Base for charts drawn on a SkiaSharp canvas. It carries default colours and three text paints
 * for subclasses to draw with. It asks its host for a redraw by raising RequestUpdate with true
 * whenever DeviceScale or IsEmpty is set. Draw here only checks the canvas and clears it, and
 * Dispose releases the primary and secondary paints.
 */
using System;
using SkiaSharp;

namespace SyvaTro.AppCore.ViewModels
{
    public abstract class QuavitoSkiaChart
    {
        private float _deviceScale = 1f;
        private bool _isEmpty;

        public event EventHandler<bool> RequestUpdate;

        protected QuavitoSkiaChart()
        {
        }

        /// <summary>
        /// Parsed once and shared by the default paints below.
        /// </summary>
        protected static readonly SKColor DefaultPrimaryFontColor = SKColor.Parse("#414141");
        protected static readonly SKColor DefaultSecondaryFontColor = SKColor.Parse("#A0A0A0");

        /// <summary>
        /// A float value that represents a multiplier for the display. ie android displays have various DensityPixel values
        /// that should be taken into account.
        /// </summary>
        public float DeviceScale
        {
            get => _deviceScale;
            set
            {
                _deviceScale = value;
                // Every assignment triggers a redraw request through UpdateDeviceScale, even if
                // the scale is unchanged.
                UpdateDeviceScale();
            }
        }

        #region Colors

        /// <summary>
        /// An alpha of 127 makes the inactive colour about half transparent.
        /// </summary>
        public SKColor InactiveColor { get; set; } = SKColor.Parse("#E0E0E0").WithAlpha(127);
        public SKColor ActiveGradientColorStart { get; set; } = SKColor.Parse("#EC691A");
        public SKColor ActiveGradientColorEnd { get; set; } = SKColor.Parse("#FB961F");

        public SKColor DefaultGradientColorStart { get; set; } = SKColor.Parse("#D0CFCF");
        public SKColor DefaultGradientColorEnd { get; set; } = SKColor.Parse("#E0E0E0");

        #endregion

        #region Fonts

        /// <summary>
        /// These initialisers run per instance, so each chart owns its own paint objects.
        /// </summary>
        public SKPaint PrimaryFontPaint { get; set; } = new SKPaint
        {
            IsAntialias = true,
            Typeface = SKTypeface.Default,
            Color = DefaultPrimaryFontColor,
        };

        public SKPaint SecondaryFontPaint { get; set; } = new SKPaint
        {
            IsAntialias = true,
            Typeface = SKTypeface.Default,
            Color = DefaultSecondaryFontColor,
        };

        public SKPaint TertiaryFontPaint { get; set; } = new SKPaint
        {
            IsAntialias = true,
            Typeface = SKTypeface.Default,
            Color = DefaultSecondaryFontColor,
        };

        #endregion

        /// <summary>
        /// Flag to indicate if graph has empty data, use this to trigger the empty graph draw calls
        /// </summary>
        public bool IsEmpty
        {
            get => _isEmpty;
            set
            {
                _isEmpty = value;
                // Requests a redraw on every set, whether or not the flag changed.
                OnRequestUpdate(true);
            }
        }

        public virtual void Draw(SKCanvas canvas)
        {
            // A null canvas throws before anything is cleared.
            if (canvas == null) throw new ArgumentNullException(nameof(canvas));

            canvas.Clear();
        }

        public virtual void Dispose()
        {
            PrimaryFontPaint.Dispose();
            SecondaryFontPaint.Dispose();
        }

        /// <summary>
        /// By default a scale change only requests a redraw.
        /// </summary>
        protected virtual void UpdateDeviceScale() => OnRequestUpdate(true);

        /// <summary>
        /// The bool is passed straight to RequestUpdate handlers; this class always sends true.
        /// </summary>
        protected virtual void OnRequestUpdate(bool e) => RequestUpdate?.Invoke(this, e);
    }
}
