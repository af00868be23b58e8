/*
 * Builds a full-screen ConstraintLayout with three stacked children: a SkiaScrollView filling the
 * parent, a gradient strip pinned to the top, and a SkiaOverlayView also filling the parent.
 * Children are added in that order, so the overlay is drawn on top of the gradient and the scroll
 * view. All constraints are gathered in one ConstraintSet and applied once at the end of the
 * constructor. The scroll view's content-changed event is raised again as this view's
 * ScrollViewContentChanged, and each layout pass sends the new size on to the scroll view's
 * background image.
 */
using System;
using Android.Content;
using Android.Views;
using AndroidX.ConstraintLayout.Widget;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice
{
    public class PracticeConstraintView : ConstraintLayout
    {
        /// <summary>
        /// Raised with this view as sender each time the inner scroll view reports that its content
        /// changed.
        /// </summary>
        public event EventHandler ScrollViewContentChanged;

        public View GradientView { get; private set; }
        public SkiaScrollView SkiaScrollView { get; set; }
        public SkiaOverlayView OverlayView { get; set; }

        public IMvxAndroidBindingContext BindingContext { get; set; }

        protected string ViewName { get; private set; }

        protected ConstraintSet ConstraintSet { get; set; }

        public PracticeConstraintView(Context context, string viewName = "Practice View") : base(context)
        {
            // A direct cast, so a context that is not an MvxActivity makes construction throw
            // InvalidCastException.
            var activity = (MvxActivity)context;

            ViewName = viewName;
            // Uses as, so BindingContext is null when the activity's context is not an
            // IMvxAndroidBindingContext.
            BindingContext = activity.BindingContext as IMvxAndroidBindingContext;

            LayoutParameters = new LayoutParams(LayoutParams.MatchParent,
                LayoutParams.MatchParent);

            ConstraintSet = new ConstraintSet();

            // Each child gets a generated id because ConstraintSet.Connect refers to views by id.
            SkiaScrollView = new SkiaScrollView(context)
            {
                Id = GenerateViewId(),
                DisableZoomAndScroll = false,
                HasClickableChildren = true,
                SkiaScrollViewScale = SkiaScrollViewScale.Fit
            };
            SkiaScrollView.OnScrollViewContentChanged += OnScrollViewContentChanged;

            AddView(SkiaScrollView);
            ConstraintSet.Connect(SkiaScrollView.Id, ConstraintSet.Top, ConstraintSet.ParentId, ConstraintSet.Top);
            ConstraintSet.Connect(SkiaScrollView.Id, ConstraintSet.Left, ConstraintSet.ParentId, ConstraintSet.Left);
            ConstraintSet.Connect(SkiaScrollView.Id, ConstraintSet.Right, ConstraintSet.ParentId, ConstraintSet.Right);
            ConstraintSet.Connect(SkiaScrollView.Id, ConstraintSet.Bottom, ConstraintSet.ParentId, ConstraintSet.Bottom);

            // The gradient is connected on top, left and right only, with no bottom constraint, so
            // it is held at the top edge.
            GradientView = new View(Context)
            {
                Id = GenerateViewId(),
            };
            AddView(GradientView);

            GradientView.SetBackgroundResource(Resource.Drawable.shape_gradient_practice);

            ConstraintSet.Connect(GradientView.Id, ConstraintSet.Top, ConstraintSet.ParentId, ConstraintSet.Top);
            ConstraintSet.Connect(GradientView.Id, ConstraintSet.Left, ConstraintSet.ParentId, ConstraintSet.Left);
            ConstraintSet.Connect(GradientView.Id, ConstraintSet.Right, ConstraintSet.ParentId, ConstraintSet.Right);

            // The overlay gets the scroll view and the view name.
            OverlayView = new SkiaOverlayView(context, SkiaScrollView, ViewName)
            {
                Id = GenerateViewId()
            };
            AddView(OverlayView);
            ConstraintSet.Connect(OverlayView.Id, ConstraintSet.Top, ConstraintSet.ParentId, ConstraintSet.Top);
            ConstraintSet.Connect(OverlayView.Id, ConstraintSet.Left, ConstraintSet.ParentId, ConstraintSet.Left);
            ConstraintSet.Connect(OverlayView.Id, ConstraintSet.Right, ConstraintSet.ParentId, ConstraintSet.Right);
            ConstraintSet.Connect(OverlayView.Id, ConstraintSet.Bottom, ConstraintSet.ParentId, ConstraintSet.Bottom);

            // Nothing set on the ConstraintSet above takes effect until ApplyTo runs, after all
            // three children have been added.
            ConstraintSet.ApplyTo(this);
        }

        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            base.OnLayout(changed, left, top, right, bottom);

            // Width and height are found from the layout edges, for example left 0 and right 1080
            // give a width of 1080.
            FitTrajectoryAndDispersionViews(Math.Abs(right - left), Math.Abs(bottom - top));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (SkiaScrollView != null)
                {
                    // The handler is removed before disposal so that the scroll view no longer
                    // holds a reference back to this view.
                    SkiaScrollView.OnScrollViewContentChanged -= OnScrollViewContentChanged;
                    SkiaScrollView.Dispose();
                }

                OverlayView?.Dispose();
            }

            base.Dispose(disposing);
        }

        private void OnScrollViewContentChanged(object sender, EventArgs e)
        {
            ScrollViewContentChanged?.Invoke(this, EventArgs.Empty);
        }

        private void FitTrajectoryAndDispersionViews(int width, int height)
        {
            // Null-conditional calls skip the resize while the scroll view has no SkiaView or
            // background image.
            SkiaScrollView.SkiaView?.BackgroundImage?.InvokeOnImageSizeChanged(width, height);
        }
    }
}
