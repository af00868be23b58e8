/*
 * Turns an overlay view model into the Android view that draws it, choosing the view class from
 * the model's OverlayType and passing the context and model to its constructor. MiddleFix and
 * TechniqueRadius share CircleWithDistanceLabel. GreenBall, GreenBallClickable and the fallback
 * all build a ball from the same 14 by 14 rectangle. The result is never null, so a caller can add
 * it straight to a layout.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia.ViewOverlays;
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia.Extensions
{
    public static class OverlayTargetExtension
    {
        public static View ToUiView(this OverlayViewModel vm, Context context)
        {
            // Starts as null so that an OverlayType with no case in the switch is caught by the
            // check below instead of being returned as nothing.
            View view = null;

            switch (vm.OverlayType)
            {
                case OverlayViewType.BayLeftCone:
                    view = new Shared.SupportViews.Skia.ViewOverlays.DistanceMarkerView(context, vm);
                    break;

                case OverlayViewType.MiddleFix:
                    view = new CircleWithDistanceLabel(context, vm);
                    break;

                case OverlayViewType.TechniqueRadius:
                    view = new CircleWithDistanceLabel(context, vm);
                    break;

                case OverlayViewType.CaptureTheFlagRadiusMarker:
                    view = new CaptureTheFlagRadiusMarkerTop(context, vm);
                    break;

                case OverlayViewType.TrajectoryRadius:
                    view = new TrajectoryCircleWithRadiusLabel(context, vm);
                    break;

                case OverlayViewType.GreenBall:
                    view = new BallView(context, new RectF(0f, 0f, 14f, 14f), vm);
                    break;

                case OverlayViewType.GreenBallClickable:
                    view = new ClickableBallView(context, new RectF(0f, 0f, 14f, 14f), vm);
                    break;

                case OverlayViewType.FlagPole:
                    view = new TargetFlagView(context, vm);
                    break;

                case OverlayViewType.FlagPoleClickable:
                    view = new TargetFlagViewClickable(context, vm);
                    break;

                case OverlayViewType.FlagTargetClickable:
                    view = new ClickableTargetLabelView(context, vm);
                    break;

                case OverlayViewType.HitItMarker:
                    view = new HitItDistanceMarkerView(context, vm);
                    break;

                case OverlayViewType.TargetFlag:
                    view = new HitAreaView(context, vm);
                    break;

                case OverlayViewType.BayLocationIndicator:
                    view = new BayLocationIndicatorView(context, vm);
                    break;

                case OverlayViewType.Circle:
                    view = new CircleView(context, vm);
                    break;
            }

            // A type with no case above falls back to a plain ball built like GreenBall, so an
            // unmapped type still shows a view rather than returning null.
            if (view == null)
            {
                view = new BallView(context, new RectF(0f, 0f, 14f, 14f), vm);
            }

            return view;
        }
    }
}
