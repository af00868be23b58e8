/*
 * A RecyclerView of drawer hosts that never scrolls vertically and only takes horizontal scrolls:
 * it intercepts a gesture only when the base class would and ScrollDetector sees more horizontal
 * than vertical movement. Its own touch handling applies only to touches on a child's Drawer view,
 * or while a drag is already under way. IsScrollingBlocked turns off both interception and smooth
 * scrolling.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using MvvmCross.DroidX.RecyclerView;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Activity
{

  public class ScrollDetector : GestureDetector.SimpleOnGestureListener
  {
    public override bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
    {
      // True only when horizontal movement exceeds vertical, so equal or mostly vertical movement
      // is not treated as a scroll.
      return Math.Abs(distanceY) < Math.Abs(distanceX);
    }
  }

  [Register("dk.syvatro.range.DrawerRecyclerView")]
  public class DrawerRecyclerView : MvxRecyclerView
  {
    private readonly GestureDetector _scrollDetector;

    public bool IsScrollingBlocked { get; set; }

    public DrawerRecyclerView(Context context, IAttributeSet attributeSet) : base(context, attributeSet)
    {
      _scrollDetector = new GestureDetector(context, new ScrollDetector());
    }

    public override bool OnInterceptTouchEvent(MotionEvent ev)
    {
      if (IsScrollingBlocked)
        return false;

      // With &&, the detector is fed only events the base class would intercept, and both must
      // agree for the list to intercept.
      return base.OnInterceptTouchEvent(ev) && _scrollDetector.OnTouchEvent(ev);
    }

    public override bool CanScrollVertically(int direction)
    {
      // Reporting no vertical scroll in either direction lets vertical gestures stay with other
      // views.
      return false;
    }

    public override void SmoothScrollBy(int dx, int dy)
    {
      if (IsScrollingBlocked)
        return;

      base.SmoothScrollBy(dx, dy);
    }

    public override bool OnTouchEvent(MotionEvent e)
    {
      // Children are expected to be SelectedClubDrawerHostView; the cast throws for any other
      // child, and an empty spot gives null.
      var hostView = (SelectedClubDrawerHostView)FindChildViewUnder(e.GetX(), e.GetY());
      var touchViewHit = false;

      if (hostView != null)
        touchViewHit = TouchEventInsideTargetView(hostView.Drawer, e);

      // always dispatch when dragging
      if (!touchViewHit && ScrollState != ScrollStateDragging)
        return false;

      return base.OnTouchEvent(e);
    }

    private bool TouchEventInsideTargetView(View view, MotionEvent ev)
    {
      // Compares raw screen coordinates with the view's bounds on screen.
      var location = new int[2];
      view.GetLocationOnScreen(location);
      return ev.RawX > location[0] && ev.RawX < location[0] + view.Width && ev.RawY > location[1] && ev.RawY < location[1] + view.Height;
    }
  }
}
