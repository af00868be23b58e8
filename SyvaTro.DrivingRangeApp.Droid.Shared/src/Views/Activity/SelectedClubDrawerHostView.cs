/*
 * Concrete drawer host for the practice report's selected-club drawer: it inflates the
 * MotionLayout, by default from the drawer content layout, finds the drag area, click area and
 * drawer inside it, and hands them to BaseDrawerHostView's touch handling. Drawer is exposed so
 * DrawerRecyclerView can hit-test touches against it.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.ConstraintLayout.Motion.Widget;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Activity
{
  [Register("dk.syvatro.range.SelectedClubDrawerHostView")]
  public class SelectedClubDrawerHostView : BaseDrawerHostView
  {
    protected virtual int LayoutId => Resource.Layout.view_practice_report_selected_drawer_content;
    public Android.Views.View Drawer { get; private set; }

    public SelectedClubDrawerHostView(Context context, IAttributeSet attrs)
       : this(context, attrs, 0)
    {
    }

    public SelectedClubDrawerHostView(Context context, IAttributeSet attrs, int defStyleAttr)
      : base(context, attrs, defStyleAttr)
    {
      InitializeUi(context);
    }

    private void InitializeUi(Context context)
    {
      // Inflated without attaching, then added as this FrameLayout's child; the base touch methods
      // need motionLayout assigned before any touch arrives.
      motionLayout = LayoutInflater.FromContext(context)?.Inflate(LayoutId, this, false) as MotionLayout;
      AddView(motionLayout);

      touchableArea = motionLayout.FindViewById(Resource.Id.selected_drag_area);
      clickableArea = motionLayout.FindViewById(Resource.Id.selected_click_area);
      Drawer = motionLayout.FindViewById(Resource.Id.drawer);
    }

    public override bool OnInterceptTouchEvent(MotionEvent ev)
    {
      // When the drawer is fully open (progress exactly 1), the base class leaves touches to the
      // default handling wherever they land; at any other progress the area checks decide.
      interceptTouchEvent = motionLayout.Progress == 1;
      return base.OnInterceptTouchEvent(ev);
    }
  }
}
