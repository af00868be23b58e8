/*
 * Adds click handling for the chip group to the selected club drawer used in shot analysis. The
 * layout comes from the LayoutId override, and after the base constructor the chip group is looked
 * up in the inherited motionLayout. DispatchTouchEvent watches only touches inside the chip group:
 * it records where Down happened, and on Up, if IsAClick accepts the movement, it calls the chip
 * group's click and consumes the event. Every other touch is dispatched normally.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Activity
{
    [Register("dk.syvatro.range.ShotAnalysisSelectedClubDrawerHostView")]
    public class ShotAnalysisSelectedClubDrawerHostView : SelectedClubDrawerHostView
    {
        private QuavitoChipGroup _chipGroup;
        private float _startX;
        private float _startY;

        /// <summary>
        /// Picks the content layout that the base class inflates.
        /// </summary>
        protected override int LayoutId => Resource.Layout.shot_analysis_report_selected_club_drawer_content;

        public ShotAnalysisSelectedClubDrawerHostView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            InitializeUi();
        }

        public ShotAnalysisSelectedClubDrawerHostView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            InitializeUi();
        }

        private void InitializeUi()
        {
            // Runs after the base constructor, so motionLayout has to be set up by then for this
            // lookup to find the chip group.
            _chipGroup = motionLayout.FindViewById<QuavitoChipGroup>(Resource.Id.stackedChipGroup);
        }

        public override bool DispatchTouchEvent(MotionEvent ev)
        {
            // Touches outside the chip group bypass the click detection entirely.
            if (!TouchEventInsideTargetView(_chipGroup, ev))
            {
                return base.DispatchTouchEvent(ev);
            }

            if (ev.Action == MotionEventActions.Down)
            {
                // The Down position is kept in fields because it is compared with the later Up
                // event.
                _startX = ev.GetX();
                _startY = ev.GetY();
            }
            else if (ev.Action == MotionEventActions.Up)
            {
                var upX = ev.GetX();
                var upY = ev.GetY();

                if (IsAClick(_startX, upX, _startY, upY))
                {
                    // Returning true consumes the Up event, so child views do not receive it after
                    // the chip group's click has fired.
                    _chipGroup?.CallOnClick();
                    return true;
                }
            }

            return base.DispatchTouchEvent(ev);
        }
    }
}
