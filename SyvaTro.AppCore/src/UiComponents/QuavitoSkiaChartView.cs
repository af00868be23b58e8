/*
 * Hosts an SKGLTextureView and draws a bound QuavitoSkiaChart on it only when a redraw is
 * requested. Init creates an MvvmCross binding context and delays binding until a data context is
 * set, then binds the SkiaChart property to the view model's chart. The chart's RequestUpdate
 * event and the SkiaChart setter both lead to RequestRender, which raises PaintSurface, where the
 * chart draws on the GL canvas. Dispose clears the bindings and unhooks both events.
 */
using System;
using Android.Content;
using Android.Opengl;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Microsoft.Extensions.Logging;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Binding.Attributes;
using MvvmCross.Binding.BindingContext;
using SkiaSharp;
using SkiaSharp.Views.Android;
using SyvaTro.AppCore.ViewModels;

namespace SyvaTro.AppCore.UiComponents
{
    [Register("syvatro.appcore.uicomponents.QuavitoSkiaChartView")]
    public class QuavitoSkiaChartView : FrameLayout, IMvxBindingContextOwner
    {
        #region Private Properties
        private bool _isDisposed;
        private ILogger? _logger;
        /// <summary>
        /// The GL texture view that does the rendering; Init creates it and adds it to this layout.
        /// </summary>
        private SKGLTextureView SkiaView { get; set; }
        private QuavitoSkiaChart? _skiaChart;
        #endregion
        #region Public Properties
        public ILogger? Logger
        {
            get
            {
                // Resolved lazily from the MvvmCross IoC container on first read. TryResolve
                // leaves it null when nothing is registered, so the next read tries again.
                if (_logger == null)
                {
                    Mvx.IoCProvider.TryResolve<ILogger<QuavitoSkiaChartView>>(out var logger);
                    _logger = logger;
                }
                return _logger;
            }
            set => _logger = value;
        }
        public IMvxBindingContext? BindingContext { get; set; }
        [MvxSetToNullAfterBinding]
        public new object? DataContext
        {
            // Reads and writes go through the binding context, so the view keeps no data context
            // of its own, and a null BindingContext reads as null.
            get => ((IMvxDataConsumer)BindingContext)?.DataContext;
            set
            {
                if (BindingContext != null)
                {
                    ((IMvxDataConsumer)BindingContext).DataContext = value;
                    if (value != null)
                        SkiaView?.RequestLayout();
                }
            }
        }
        public QuavitoSkiaChart? SkiaChart
        {
            get => _skiaChart;
            set
            {
                // Unsubscribing from the previous chart first means only the current chart can
                // trigger redraws.
                if (_skiaChart != null)
                    _skiaChart.RequestUpdate -= SkiaChartOnRequestUpdate;

                _skiaChart = value;

                if (_skiaChart != null)
                    _skiaChart.RequestUpdate += SkiaChartOnRequestUpdate;

                // Asks for a render so the change shows without waiting for the chart to request
                // one.
                SkiaView?.RequestRender();
            }
        }
        #endregion
        #region Constructors
        public QuavitoSkiaChartView(Context context) : base(context)
        {
            Init();
        }

        public QuavitoSkiaChartView(Context context, IAttributeSet? attrs) : base(context, attrs)
        {
            Init();
        }

        public QuavitoSkiaChartView(Context context, IAttributeSet? attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init();
        }
        public QuavitoSkiaChartView(Context context, IAttributeSet? attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Init();
        }
        #endregion
        #region Public Methods
        protected void Redraw()
        {
            SkiaView?.RequestRender();
        }
        #endregion
        #region Private Methods
        private void Init()
        {
            if (_isDisposed) return;
            // The binding context must exist before DelayBind, which runs InitializeBindings once
            // a data context is set.
            this.CreateBindingContext();

            SkiaView = new SKGLTextureView(Context)
            {
                LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent),
                RenderMode = Rendermode.WhenDirty // Draws only when invalidation is requested
            };

            // A non-opaque texture lets views behind this one show through where the chart draws
            // nothing.
            SkiaView.SetOpaque(false);

            SkiaView.PaintSurface += OnPaintSurface;
            AddView(SkiaView);
            this.DelayBind(InitializeBindings);
        }
        private void InitializeBindings()
        {
            using (var set = this.CreateBindingSet<QuavitoSkiaChartView, QuavitoSkiaChartViewModel>())
            {
                set.Bind()
                    .For(v => v.SkiaChart)
                    .To(vm => vm.SkiaChart);
            }
        }
        private void SkiaChartOnRequestUpdate(object sender, bool e)
        {
            // Post queues the redraw on the UI thread, so the chart may raise this event from any
            // thread.
            Post(Redraw);
        }
        protected virtual void OnPaintSurface(object? sender, SKPaintGLSurfaceEventArgs e)
        {
            if (e?.Surface?.Canvas == null) return;
            var canvas = e.Surface.Canvas;

            // Drawing errors are logged and swallowed, so a failing chart does not throw out of
            // the render callback.
            try
            {
                SkiaChart?.Draw(canvas);
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Exception when drawing skia chart");
            }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                BindingContext?.ClearAllBindings();
            }
            // The paint handler is removed whether or not disposing is true.
            if (SkiaView != null)
            {
                SkiaView.PaintSurface -= OnPaintSurface;
            }

            // The view detaches from the chart it holds; the chart came from the view model
            // through binding and stays owned by it.
            if (_skiaChart != null)
                _skiaChart.RequestUpdate -= SkiaChartOnRequestUpdate;
            // Marks the view so that a later Init call returns without creating a new texture
            // view.
            _isDisposed = true;

            base.Dispose(disposing);
        }
        #endregion
    }
}
