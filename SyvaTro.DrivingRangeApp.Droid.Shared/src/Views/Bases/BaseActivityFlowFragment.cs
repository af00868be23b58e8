/*
 * Base for fragments shown inside ActivityFlowHostView during an activity flow.
 * PresentationAttribute reads the onboarding parameters from the navigation request and places the
 * fragment in the host's container on the back stack. Once the view exists, the fragment gets a
 * blurred, click-absorbing background and binds its BannerInteraction to the view model's, so each
 * banner request is passed to the host activity. Back presses run the view model's CloseCommand,
 * and system UI is hidden on attach and whenever the keyboard closes.
 */
using MvvmCross.ViewModels;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases
{
    using System;

    using AndroidX.Fragment.App;

    using global::Android.Content;

    using Microsoft.Extensions.Logging;

    using MvvmCross;
    using MvvmCross.Base;
    using MvvmCross.Binding;
    using MvvmCross.Binding.BindingContext;
    using MvvmCross.Platforms.Android.Presenters.Attributes;
    using MvvmCross.Presenters;
    using MvvmCross.Presenters.Attributes;

    using SyvaTro.DrivingRangeApp.Models.Bays;
    using SyvaTro.DrivingRangeApp.Models.Shared;
    using SyvaTro.DrivingRangeApp.ViewModels.Bases;

    public abstract class BaseActivityFlowFragment<TViewModel> : BaseFragment<TViewModel>, IMvxOverridePresentationAttribute
        where TViewModel : BaseActivityFlowViewModel
    {
        /// <summary>
        /// Backing field for BannerInteraction; the setter keeps at most one Requested
        /// subscription, on the current value.
        /// </summary>
        private IMvxInteraction<BannerInfo> bannerInteraction;
        
        /// <summary>
        /// Subclasses set this to false before OnViewCreated to keep their own background and click
        /// handling.
        /// </summary>
        protected bool ShouldAttachDefaultBackground { get; set; } = true;

        protected BaseActivityFlowFragment()
        {
        }

        protected BaseActivityFlowFragment(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public override bool OnBackButtonPressed()
        {
            // Returns true so the press counts as handled and goes no further.
            ViewModel.CloseCommand.Execute();
            return true;
        }

        public virtual MvxBasePresentationAttribute PresentationAttribute(MvxViewModelRequest request)
        {
            // Without onboarding parameters no placement can be chosen, so the method logs, breaks
            // into the debugger and returns null.
            var onboardingParameters = request.ExtractActivityOnboardingParameters();
            if (onboardingParameters == null)
            {
                if (Mvx.IoCProvider.TryResolve(out ILogger<BaseActivityFlowFragment<TViewModel>> logger))
                {
                    logger.LogCritical("Could not get ActivityOnboardingParameters, you are doing something wrong!");
                }

                System.Diagnostics.Debugger.Break();
                return null;
            }

            // When opening the onboarding process modally - because it's the start of the app - we don't need to show it modally close the lifecycle of this fragment.
            if (onboardingParameters.ShowModally)
            {
                onboardingParameters.ShowModally = false;
            }

            // The fragment goes into flHostViewFragmentContainer of the activity for
            // ActivityFlowHostViewModel, is added to the back stack so back pops it, and may be
            // cached.
            return new MvxFragmentPresentationAttribute
            {
                ActivityHostViewModelType = typeof(ActivityFlowHostViewModel),
                FragmentContentId = Resource.Id.flHostViewFragmentContainer,
                AddToBackStack = true,
                IsCacheableFragment = true
            };
        }

        protected override void OnKeyboardClosed(int keyboardHeight)
        {
            this.HideSystemUI();
        }

        public override void OnAttach(Context context)
        {
            base.OnAttach(context);
            this.HideSystemUI();
        }

        public override void OnViewCreated(Android.Views.View view, Android.OS.Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            if (ShouldAttachDefaultBackground)
            {
                view.SetBackgroundResource(Resource.Drawable.bg_blurred);
                // A clickable root consumes touches, so they do not reach views lying under this
                // fragment.
                view.Clickable = true;
            }

            this.InitializeBindings();
        }

        private void InitializeBindings()
        {
            // Disposing the binding set at the end of the method applies the binding.
            using var bindingSet = this.CreateBindingSet<BaseActivityFlowFragment<TViewModel>, TViewModel>();
            bindingSet.Bind(this).For(v => v.BannerInteraction).To(vm => vm.BannerInteraction);
        }

        public IMvxInteraction<BannerInfo> BannerInteraction
        {
            get => this.bannerInteraction;
            set
            {
                // Detaches from the previous interaction so an old view model can no longer raise
                // banners here.
                if (this.bannerInteraction != null)
                {
                    this.bannerInteraction.Requested -= this.OnBannerInteractionRequested;
                }

                this.bannerInteraction = value;

                if (value == null)
                {
                    return;
                }

                this.bannerInteraction.Requested += this.OnBannerInteractionRequested;
            }
        }

        private void OnBannerInteractionRequested(object sender, MvxValueEventArgs<BannerInfo> e)
        {
            // Requests without a value, or while hosted by any other activity, are ignored.
            if (e.Value == null || this.Activity is not ActivityFlowHostView activityFlowHostView)
            {
                return;
            }

            activityFlowHostView.ShowBanner(e.Value.Text, e.Value.Duration);
        }
    }
}
