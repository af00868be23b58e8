/*
 * Supplies the pager's pages from a list of FragmentInfo. The page count is the list size, and
 * each page's fragment is built by a FragmentHelper over the activity's support fragment manager.
 */
using AndroidX.Fragment.App;
using AndroidX.ViewPager2.Adapter;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Models.Shared;
using System.Collections.Generic;

namespace SyvaTro.DrivingRangeApp.Droid.Views.MainScreen
{
    public class MainViewPagerAdapter : FragmentStateAdapter
    {
        public override int ItemCount => _fragmentsInfo.Count;

        private readonly FragmentHelper _fragmentHelper;

        private readonly List<FragmentInfo> _fragmentsInfo;

        public MainViewPagerAdapter(FragmentActivity fragmentActivity, List<FragmentInfo> fragmentsInfo)
            : base(fragmentActivity)
        {
            _fragmentsInfo = fragmentsInfo;
            _fragmentHelper = new FragmentHelper(fragmentActivity.SupportFragmentManager);
        }

        /// <summary>
        /// The position indexes the same list that ItemCount reports, so each position maps to one
        /// FragmentInfo entry.
        /// </summary>
        public override Fragment CreateFragment(int position) => _fragmentHelper.GetFragment(_fragmentsInfo[position]);
    }
}
