/*
 * A FrameLayout that hosts a two-state MotionLayout drawer and decides which touches reach it;
 * subclasses must assign motionLayout, touchableArea and clickableArea, since the touch methods
 * dereference them. OnInterceptTouchEvent takes touches away from the drawer unless one lands in
 * the drag or click area, a transition is under way, or the subclass sets interceptTouchEvent.
 * DispatchTouchEvent turns a tap in the click area into an open or close transition. OnTouchEvent
 * returns false, so touches this view intercepts are not consumed here.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Motion.Widget;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Activity
{
  /// <summary>
  /// Base drawer host view, containing a MotionLayout. 
  /// This view represents a motion layout with only two states.
  /// </summary>
  public class BaseDrawerHostView : FrameLayout
  {
    protected MotionLayout motionLayout;
    protected View touchableArea;
    protected View clickableArea;
    protected bool isDisposed;
    /// <summary>
    /// Set by subclasses to make intercepted touches go through the default handling regardless of
    /// where they land.
    /// </summary>
    protected bool interceptTouchEvent;

    /// <summary>
    /// The platform's density-scaled touch slop, used as the largest movement that still counts as
    /// a tap.
    /// </summary>
    private int _touchSlop;
    private float _startX;
    private float _startY;

    public BaseDrawerHostView(Context context, IAttributeSet attrs)
      : this(context, attrs, 0)
    {
      Initialize();
    }

    public BaseDrawerHostView(Context context, IAttributeSet attrs, int defStyleAttr)
      : base(context, attrs, defStyleAttr)
    {
      Initialize();
    }

    private void Initialize()
    {
      _touchSlop = ViewConfiguration.Get(Context).ScaledTouchSlop;
    }

    public void SetTransitionListener(MotionLayout.ITransitionListener transitionListener)
    {
      motionLayout.SetTransitionListener(transitionListener);
    }

    public override bool OnInterceptTouchEvent(MotionEvent ev)
    {
      // Progress strictly between 0 and 1 means the drawer is mid-transition; both end states
      // count as at rest.
      var isTransitioning = motionLayout.Progress > 0 && motionLayout.Progress < 1;
      var touchEventInsideTargetView = TouchEventInsideTargetView(touchableArea, ev) ||
                                       TouchEventInsideTargetView(clickableArea, ev);

      // In these cases the default handling decides; otherwise returning true takes the gesture
      // away from the MotionLayout.
      if (isTransitioning || touchEventInsideTargetView || interceptTouchEvent)
        return base.OnInterceptTouchEvent(ev);

      return true;
    }

    public override bool DispatchTouchEvent(MotionEvent ev)
    {
      // Only touches in the click area are tracked: Down records the start point, and an Up that
      // qualifies as a tap and starts a transition is consumed here.
      if (TouchEventInsideTargetView(clickableArea, ev))
      {
        switch (ev.Action)
        {
          case MotionEventActions.Down:
            _startX = ev.GetX();
            _startY = ev.GetY();
            break;

          // The guard checks IsAClick first, so DoClickTransition runs only for taps; if it
          // declines, the Up goes through normal dispatch.
          case MotionEventActions.Up when IsAClick(_startX, ev.GetX(), _startY, ev.GetY()) && DoClickTransition():
            return true;
        }
      }

      // An exception thrown during child dispatch is swallowed and reported as an unhandled event.
      try
      {
        return base.DispatchTouchEvent(ev);
      }
      catch
      {
        return false;
      }
    }

    private bool DoClickTransition()
    {
      var doTransition = false;

      // Example: progress 0.3 opens toward the end and 0.97 closes toward the start, while 0.5 to
      // 0.95 triggers nothing and the tap is not consumed.
      if (motionLayout.Progress < 0.5f)
      {
        motionLayout.TransitionToEnd();
        doTransition = true;
      }
      else if (motionLayout.Progress > 0.95f)
      {
        motionLayout.TransitionToStart();
        doTransition = true;
      }

      return doTransition;
    }

    /// <summary>
    /// Raw screen coordinates are shifted by the display cutout's left and top safe insets, then
    /// compared with the view's on-screen visible rectangle; edges do not count, so with Left 100 a
    /// touch at x 100 is outside. If the view has no visible rectangle, its parent-relative bounds
    /// are compared instead.
    /// </summary>
    protected bool TouchEventInsideTargetView(View view, MotionEvent ev)
    {
      var cutout = GetDisplayCutout(view);

      var rawX = cutout == null ? ev.RawX : ev.RawX - cutout.SafeInsetLeft;
      var rawY = cutout == null ? ev.RawY : ev.RawY - cutout.SafeInsetTop;

      var rect = new Rect();

      if (view.GetGlobalVisibleRect(rect))
        return rawX > rect.Left && rawX < rect.Right && rawY > rect.Top && rawY < rect.Bottom;

      return rawX > view.Left && rawX < view.Right && rawY > view.Top && rawY < view.Bottom;
    }

    /// <summary>
    /// API levels above P read the cutout from the view's Display, P reads it from the root window
    /// insets, and older levels get null, so no cutout shift is applied.
    /// </summary>
    private static DisplayCutout GetDisplayCutout(View view)
    {
      // NOTE: view.Display?.Cutout returns not null if the loaded
      // view is different from the current orientation,
      // e.g. view is landscape and current display orientation is portrait
      if (Build.VERSION.SdkInt > BuildVersionCodes.P)
        return view.Display?.Cutout;

      if (Build.VERSION.SdkInt == BuildVersionCodes.P)
        return view.RootWindowInsets?.DisplayCutout;

      return null;
    }

    protected bool IsAClick(float startX, float endX, float startY, float endY)
    {
      var differenceX = Math.Abs(startX - endX);
      var differenceY = Math.Abs(startY - endY);

      // Both axes must move less than the slop: with a slop of 24, a move of 10 horizontally and
      // 30 vertically is not a tap.
      return differenceX < _touchSlop && differenceY < _touchSlop;
    }

    public override bool OnTouchEvent(MotionEvent e)
    {
      // Never consuming events means a gesture this view intercepts is left for its parent to
      // handle.
      return false;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // The subclass-assigned views are disposed only on an explicit dispose; isDisposed is set
        // in both cases.
        motionLayout?.Dispose();
        touchableArea?.Dispose();
        clickableArea?.Dispose();
      }

      isDisposed = true;

      base.Dispose(disposing);
    }
  }
}
