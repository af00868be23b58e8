/*
 * A transition set that runs a bounds change and a slide from the top at the same time, used to
 * animate the banner.
 */
using Android.Views;
using AndroidX.Transitions;

namespace SyvaTro.AppCore.UiHelpers
{
    public sealed class BannerTransition : TransitionSet
    {
        public BannerTransition()
        {
            SetOrdering(TransitionSet.OrderingTogether);
            AddTransition(new ChangeBounds())
                .AddTransition(new Slide((int)GravityFlags.Top));
        }
    }
}
