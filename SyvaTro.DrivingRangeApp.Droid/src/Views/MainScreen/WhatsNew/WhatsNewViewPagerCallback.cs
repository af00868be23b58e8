/*
 * Adapts ViewPager2's page-change callback to a delegate: each OnPageSelected passes the new
 * position to the action given at construction, and other page events keep the base behaviour.
 */
using System;
using AndroidX.ViewPager2.Widget;

namespace SyvaTro.DrivingRangeApp.Droid.Views.MainScreen.WhatsNew
{
    public class WhatsNewViewPagerCallback : ViewPager2.OnPageChangeCallback
    {
        private readonly Action<int> _onPageSelectedAction;

        public WhatsNewViewPagerCallback(Action<int> onPageSelectedAction)
        {
            _onPageSelectedAction = onPageSelectedAction;
        }

        public override void OnPageSelected(int position)
        {
            base.OnPageSelected(position);
            _onPageSelectedAction.Invoke(position);
        }
    }
}
