/*
 * Base for activity-flow fragments on the find-my-distance screens. On every resume it lifts the
 * demo buttons by a fixed 80 dp bottom margin and scales the Title and SubTitle text, which
 * subclasses assign, through AdjustTextSize with the window manager and a size dimension.
 */
namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases
{
    using System;

    using global::Android.Content;
    using global::Android.OS;
    using global::Android.Runtime;
    using global::Android.Views;
    using global::Android.Widget;

    using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
    using SyvaTro.DrivingRangeApp.ViewModels.Bases;

    public abstract class BaseFindMyDistanceFragment<TViewModel> : BaseActivityFlowFragment<TViewModel>
        where TViewModel : BaseActivityFlowViewModel
    {
        /// <summary>
        /// Set by subclasses; when left null, no title scaling is done.
        /// </summary>
        public TextView Title { get; protected set; }

        public TextView SubTitle { get; protected set; }

        protected BaseFindMyDistanceFragment()
        {

        }

        protected BaseFindMyDistanceFragment(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public override void OnResume()
        {
            base.OnResume();
            // Runs on every resume, so the layout adjustments are applied again after returning to
            // the screen.
            this.SetupDemoButtons();
            this.AdjustTitleTextSize();
        }

        private void SetupDemoButtons()
        {
            // Only a margin-based layout parameter can carry the bottom margin; any other type is
            // left unchanged.
            if (this.DemoButtonsLinearLayout != null && this.DemoButtonsLinearLayout.LayoutParameters is ViewGroup.MarginLayoutParams layoutParams)
            {
                // Converts 80 dp to pixels for the current screen density before setting the
                // margin.
                layoutParams.BottomMargin = (int)(Helpers.Conversions.DpToPx(80, this.Context));
            }
        }

        private void AdjustTitleTextSize()
        {
            // Both text views use the same window manager; each gets its own factor and dimension
            // resource.
            var windowManager = this.Context.GetSystemService(Context.WindowService).JavaCast<IWindowManager>();

            if (this.Title != null)
            {
                this.Title.AdjustTextSize(windowManager, 0.65f, (int)this.Resources.GetDimension(Resource.Dimension.FindMyDistanceTitleSize));
            }

            if (this.SubTitle != null)
            {
                this.SubTitle.AdjustTextSize(windowManager, 0.9f, (int)this.Resources.GetDimension(Resource.Dimension.FindMyDistanceSubTitleSize));
            }
        }
    }
}
