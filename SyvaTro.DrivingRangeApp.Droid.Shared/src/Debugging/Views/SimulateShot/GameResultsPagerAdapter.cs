/*
 * Pager adapter over a fixed list of ready-made views, where each page's key object is the view
 * itself. Pages are added to and removed from the ViewPager but stay in the list, so a page can be
 * shown again.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using Android.Views;
using AndroidX.ViewPager.Widget;
using Java.Lang;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Debugging.Views.SimulateShot
{
    internal class GameResultsPagerAdapter : PagerAdapter
    {
        public List<View> Views { get; set; }

        public GameResultsPagerAdapter(List<View> views)
        {
            Views = views;
        }

        /// <summary>
        /// A null list counts as zero pages, so the pager shows nothing instead of failing.
        /// </summary>
        public override int Count => Views?.Count() ?? 0;

        public override Object InstantiateItem(ViewGroup container, int position)
        {
            // Returns the same stored view each time, so the pager gets it back as the page key,
            // and IsViewFromObject matches it by reference.
            var view = Views.ElementAt(position);
            container.JavaCast<ViewPager>().AddView(view);
            return view;
        }

        public override void DestroyItem(ViewGroup container, int position, Object @object)
        {
            // Objects that are not views are ignored. A removed view stays in Views and can be
            // re-added later.
            if (@object is View)
            {
                container.JavaCast<ViewPager>().RemoveView(@object as View);
            }
        }

        public override bool IsViewFromObject(View view, Object @object)
        {
            return view == @object;
        }
    }
}
