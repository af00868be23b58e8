/*
 * Positions Android views that mark overlay items over a scrollable, possibly rotated image hosted
 * in a SkiaOverlayView. The base class supplies the view models, the RelativePositions map and the
 * scroll content size and offsets. This class turns each view model into a native view, adds it to
 * or removes it from the container, and records each incoming target frame before recomputing
 * pixel coordinates. UpdateOverlayPosition maps a relative origin through rotation, upside-down
 * flipping and scroll offset, optionally clamps it into the container, applies locked axes and
 * anchors, and moves the view only when its position changed. Taps on clickable views toggle
 * selection on their view model, and selection scales or marks the view.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia.ViewOverlays;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Models.Onboarding;
using SyvaTro.DrivingRangeApp.Skia.Overlays;
using SyvaTro.DrivingRangeApp.Skia.Overlays.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;
using SyvaTro.DrivingRangeApp.Skia.Renderings.Targets;
using Math = System.Math;


namespace SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia
{
    public class OverlayViewsSource
        : BaseOverlayViewsSource<View>
    {
        /// <summary>
        /// Used by ToNativeView to build views; set to null on dispose.
        /// </summary>
        private Context _context;

        /// <summary>
        /// Container that created views are added to, whose size bounds the clamping; once it is
        /// null after dispose, Add, Remove and UpdateOverlayPosition return early.
        /// </summary>
        [System.WeakAttribute]
        private SkiaOverlayView _skiaOverlayView;

        private bool _isDisposed;

        /// <summary>
        /// Converts a density-independent value to pixels for the given view; the locked-axis
        /// constants go through this.
        /// </summary>
        protected float Convert(float value, View view) => Conversions.DpToPx(value, view);
        protected int IntConvert(float value, View view) => (int)Convert(value, view);

        /// <summary>
        /// Minimum change, in pixels, before a view is actually moved.
        /// </summary>
        float EPSILON = 0.0001f;


        public OverlayViewsSource(Context context, SkiaOverlayView overlayView, string debugName, SkiaScrollViewImageOrientation imageOrientation)
            : base(debugName)
        {
            _context = context;
            _skiaOverlayView = overlayView;
            CurrentImageOrientation = imageOrientation;
        }

        /// <summary>
        /// Does nothing when the container is gone or the view is null.
        /// </summary>
        protected override void Add(View view)
        {
            if (_skiaOverlayView == null || view == null) return;

            view.BringToFront();
            _skiaOverlayView.AddView(view);
        }

        /// <summary>
        /// The view is also disposed, so it must not be re-added after removal.
        /// </summary>
        protected override void Remove(View view)
        {
            if (_skiaOverlayView == null || view == null) return;

            _skiaOverlayView.RemoveView(view);
            view.Dispose();
        }

        protected override void Invalidate()
        {
        }

        /// <summary>
        /// Worked example, not rotated, normal orientation, zero offsets: relative origin (0.25,
        /// 0.5) with content 1000 x 2000 gives x = 250, y = 1000; a centered 40 x 20 view is then
        /// placed at (230, 990).
        /// </summary>
        protected override void UpdateOverlayPosition(OverlayViewModel viewModel)
        {
            if (ItemsSource == null || viewModel == null) return;

            if (!RelativePositions.TryGetValue(viewModel, out var viewWithRelativePosition))
                return;

            if (viewWithRelativePosition != null && viewWithRelativePosition.View != null && viewWithRelativePosition.RelativeFrame != null)
            {

                var targetView = viewWithRelativePosition.View;
                if (_skiaOverlayView == null) return;

                // Selection is cleared before the view is measured and moved and is reapplied at
                // the end of the method.
                if (viewModel.IsSelected)
                    SetSelected(targetView, false);

                //Following values should be edited before proceeding calculations
                var width = targetView.Width;
                var height = targetView.Height;
                // Hit-area rectangles take their size from the relative frame, not from the view:
                // a relative width of 0.1 on 1000 px of content gives 100 px, and frame width and
                // height swap when rotated.
                if (viewModel.OverlayType == OverlayViewType.HitAreaRect)
                {
                    width = (int)Math.Abs((IsRotated
                            ? viewWithRelativePosition.RelativeFrame.Height
                            : viewWithRelativePosition.RelativeFrame.Width)
                        * ScrollViewContentWidth);
                    height = (int)Math.Abs((IsRotated
                            ? viewWithRelativePosition.RelativeFrame.Width
                            : viewWithRelativePosition.RelativeFrame.Height)
                        * ScrollViewContentHeight);

                    // Ratio of the new pixel size to the view model's original frame, with axes
                    // swapped when rotated.
                    var scaleX = width / (IsRotated ? viewModel.OriginalFrame.Height : viewModel.OriginalFrame.Width);
                    var scaleY = height / (IsRotated ? viewModel.OriginalFrame.Width : viewModel.OriginalFrame.Height);

                    if (targetView is HitAreaView hitAreaView)
                    {
                        hitAreaView.UpdateShapeRotation(CurrentImageOrientation);
                        // The hit-area view returns its own rectangle, whose size replaces the
                        // computed width and height for anchoring below.
                        var rect = hitAreaView.Update(width, height, scaleX, scaleY);

                        width = rect.Width();
                        height = rect.Height();
                    }
                }

                // When rotated, the two origin components swap roles.
                var originX = viewWithRelativePosition.RelativeFrame.Origin[IsRotated ? 1 : 0];
                var originY = viewWithRelativePosition.RelativeFrame.Origin[IsRotated ? 0 : 1];

                // Upside-down mirrors both relative coordinates, so 0.25 becomes 0.75.
                if (CurrentImageOrientation == SkiaScrollViewImageOrientation.UpsideDown)
                {
                    originX = 1 - originX;
                    originY = 1 - originY;
                }

                var x = originX * ScrollViewContentWidth;
                var y = originY * ScrollViewContentHeight;

                // When rotated, x is also mirrored across the content width before the scroll
                // offset is subtracted: content 1000, x 250, offset 100 gives 650 rotated and 150
                // otherwise.
                x = IsRotated ? ScrollViewContentWidth - x - ScrollViewOffsetLeft : x - ScrollViewOffsetLeft;
                y = y - ScrollViewOffsetTop;

                // Keeps the view's center at least half its size inside the container, with a 2 px
                // margin on the left and top. The checks run in order, so for a view larger than
                // the container the left and top clamps win.
                if (viewModel.IsAlwaysInViewBounds)
                {
                    var outOfBounds = false;

                    if (x + targetView.Width / 2f > _skiaOverlayView.Width)
                    {
                        x = _skiaOverlayView.Width - targetView.Width / 2;
                        outOfBounds = true;
                    }

                    if (x - targetView.Width / 2f < 2)
                    {
                        x = 2 + targetView.Width / 2;
                        outOfBounds = true;
                    }

                    if (y + targetView.Height / 2f > _skiaOverlayView.Height)
                    {
                        y = _skiaOverlayView.Height - targetView.Height / 2;
                        outOfBounds = true;
                    }

                    if (y - targetView.Height / 2f < 2)
                    {
                        y = 2 + targetView.Height / 2;
                        outOfBounds = true;
                    }

                    // The circle view is told whether any of the four clamps applied.
                    if (targetView is CircleWithDistanceLabel circleWithDistanceLabel)
                    {
                        circleWithDistanceLabel.SetOutOfBounds(outOfBounds);
                    }
                }

                if (viewModel.OverlayType == OverlayViewType.TargetCenter)
                {
                    // Hide target pole view if approaching bottom of screen
                    if (y + targetView.Height / 2f + 40 > _skiaOverlayView.Height) targetView.Visibility = ViewStates.Gone;
                }

                // A locked axis replaces the computed coordinate with a fixed dp value converted
                // to pixels; this happens before anchoring, so the anchor shift still applies to
                // it.
                if (viewModel.LockedAxis == LockedAxis.X) x = Convert(viewModel.LockedPositionConstant, targetView);

                if (viewModel.LockedAxis == LockedAxis.Y) y = Convert(viewModel.LockedPositionConstant, targetView);

                // The anchor chooses which point of the view sits on the computed position: Center
                // centers it, Trailing puts its right edge there, and CenterLeading its left edge,
                // vertically centered. Any other anchor leaves the top-left corner there, and the
                // view's own offsets are added in every case. Views without an anchor are
                // centered.
                if (targetView is IOverlayOffsetView overlayOffsetView)
                {
                    switch (overlayOffsetView.OverlayViewAnchor)
                    {
                        case OverlayViewAnchor.Center:
                            x -= width / 2f;
                            y -= height / 2f;
                            break;

                        case OverlayViewAnchor.Trailing:
                            x -= width;
                            y -= height / 2f;
                            break;

                        case OverlayViewAnchor.CenterLeading:
                            y -= height / 2f;
                            break;
                    }

                    x += overlayOffsetView.OffsetX;
                    y += overlayOffsetView.OffsetY;
                }
                else
                {
                    x -= width / 2f;
                    y -= height / 2f;
                }

                // Custom business logic (hide target pole that's too high)
                if (viewModel.OverlayType == OverlayViewType.TargetCenter)
                {
                    // y is now the top edge, so this tests the approximate center; the view is
                    // moved far off screen rather than hidden.
                    if (y + targetView.Height / 2f < 60)
                    {
                        // Too high. Hide it
                        y = -20000;
                    }
                }

                // Only move the view when the position changed, to reduce redraws
                if (Math.Abs(targetView.GetX() - x) > EPSILON || Math.Abs(targetView.GetY() - y) > EPSILON)
                {
                    targetView.SetX(x);
                    targetView.SetY(y);
                }

                if (viewModel.IsSelected)
                    SetSelected(targetView, true);
            }
        }

        /// <summary>
        /// Frames with a NaN origin or canvas size are ignored. Dictionary Add throws on a
        /// duplicate key, so an entry with the same Id is removed first.
        /// </summary>
        protected override void OverlayTargetPositionChanged(OverlayViewModel currentOverlayItem, OverlayViewFrame e, View targetView)
        {
            if (e == null || float.IsNaN(e.Origin[0]) || float.IsNaN(e.Origin[1]) || float.IsNaN(e.CanvasWidth) ||
                float.IsNaN(e.CanvasHeight))
                return;

            if (RelativePositions.Keys.Any(x => x.Id == currentOverlayItem.Id))
                RelativePositions.Remove(currentOverlayItem);

            RelativePositions.Add(currentOverlayItem,
                new ViewWithRelativePosition { View = targetView, RelativeFrame = e });
            UpdateOverlayPosition(currentOverlayItem);
            // Views are created invisible in ToNativeView; visibility is applied only after the
            // first positioning.
            SetHidden(targetView, currentOverlayItem.IsHidden);
        }

        protected override void OverlayTargetHighlightChanged(OverlayViewModel ot, bool highlight, View targetView)
        {
        }

        /// <summary>
        /// Invisible rather than Gone, so the view keeps its layout size.
        /// </summary>
        protected override void SetHidden(View view, bool hidden)
        {
            view.Visibility = hidden ? ViewStates.Invisible : ViewStates.Visible;
        }

        /// <summary>
        /// TargetFlagView and unoccupied BayLocationIndicatorView are scaled to 1.3 around their
        /// center; hit-area and clickable label views keep their own selected state, and occupied
        /// bay indicators are left unchanged.
        /// </summary>
        protected override void SetSelected(View targetView, bool selected)
        {
            void InternalSetSelected(View view, bool isSelected)
            {
                if (isSelected)
                {
                    view.PivotX = view.Width / 2f;
                    view.PivotY = view.Height / 2f;
                    view.ScaleX = 1.3f;
                    view.ScaleY = 1.3f;
                }
                else
                {
                    view.PivotX = view.Width / 2f;
                    view.PivotY = view.Height / 2f;
                    view.ScaleX = 1f;
                    view.ScaleY = 1f;
                }
            }

            if (targetView is TargetFlagView)
            {
                InternalSetSelected(targetView, selected);
            }

            if (targetView is BayLocationIndicatorView bayLocationIndicatorView)
            {
                var model = bayLocationIndicatorView.Model;
                if (model != null && !model.IsOccupied)
                {
                    bayLocationIndicatorView.SetSelected(selected);
                    InternalSetSelected(bayLocationIndicatorView, selected);
                }
            }
            if (targetView is HitAreaView hitAreaView)
            {
                hitAreaView.SetSelected(selected);
            }
            else if (targetView is ClickableTargetLabelView clickableTargetLabelView)
            {
                clickableTargetLabelView.SetSelected(selected);
            }
        }

        /// <summary>
        /// Only clickable views get the click handler, which Dispose detaches again.
        /// </summary>
        protected override View ToNativeView(OverlayViewModel overlayTarget)
        {
            var uiView = overlayTarget.ToUiView(_context);
            uiView.Visibility = ViewStates.Invisible;
            if (uiView is IClickableOverlayView)
            {
                uiView.Click += OnTargetViewClick;
            }

            return uiView;
        }

        /// <summary>
        /// Taps are ignored when the view is already selected and cannot be deselected. Otherwise
        /// selection is raised with the toggled value, and then the tap action runs.
        /// </summary>
        private void OnTargetViewClick(object sender, EventArgs args)
        {
            if (sender is BaseOverlayView overlayView)
            {
                var overlayViewModel = overlayView.OverlayViewModel;
                if (!overlayViewModel.IsSelected || (overlayViewModel.IsSelected && overlayViewModel.CanDeselect))
                {
                    overlayViewModel.RaiseSelectedChanged(!overlayViewModel.IsSelected);
                    overlayViewModel.OnTapAction?.Invoke(overlayViewModel);
                }
            }
        }

        /// <summary>
        /// Detaches click handlers from views still held in RelativePositions; an
        /// ObjectDisposedException is swallowed, since Remove may already have disposed the view.
        /// The references are then cleared so that later calls return early.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_isDisposed) return;

            if (disposing)
            {
                if (RelativePositions != null)
                {
                    foreach (var keyValuePair in RelativePositions)
                    {
                        if (keyValuePair.Value?.View != null)
                        {
                            try
                            {
                                keyValuePair.Value.View.Click -= OnTargetViewClick;
                            }
                            catch (ObjectDisposedException)
                            {
                            }
                        }
                    }
                }

                _context = null;
                _skiaOverlayView = null;
            }

            _isDisposed = true;

            base.Dispose(disposing);
        }
    }
}
