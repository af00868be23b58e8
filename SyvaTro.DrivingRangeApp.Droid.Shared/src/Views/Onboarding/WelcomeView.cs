/*
 * Shows a fullscreen welcome screen whose welcome text, site name, sponsor and progress bar are
 * bound from the view model. When Background equals "bg_blurred" that bundled image is loaded
 * directly. Otherwise Background is treated as a file path: the file is decoded and blurred
 * asynchronously. The blurred bitmap then fades in while the static background fades out and is
 * hidden when its fade ends; if blurring yields nothing, the bundled image is used. The back
 * button is swallowed, and sponsor views are hidden according to SponsoredByImage.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.CardView.Widget;
using AndroidX.ConstraintLayout.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyvaTro.AppCore.ImageLoading;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Converters;
using SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Bindings;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Onboarding
{
    public class WelcomeView : BaseActivityFlowFragment<WelcomeViewModel>
    {
        /// <summary>
        /// Backing field for the RenderScriptBlurProcessor property, created on first access with
        /// the current Activity.
        /// </summary>
        private RenderScriptBlurProcessor _renderScriptBlurProcessor;
        private Animation _fadeInAnimation;
        private Animation _fadeOutAnimation;
        private ImageView _welcomeViewBackgroundImage;
        private ImageView _welcomeViewStaticBackgroundImage;
        private TextView _welcomeViewWelcomeToTextView;
        private TextView _welcomeViewSiteNameTextView;
        private TextView _welcomeViewSponsoredByTextView;
        private CardView _welcomeViewSponsoredByCardView;
        private ImageView _welcomeViewSponsoredByImageView;
        private ProgressBar _welcomeViewProgressBar;

        public WelcomeView()
        {
        }

        protected WelcomeView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        private RenderScriptBlurProcessor RenderScriptBlurProcessor => _renderScriptBlurProcessor ?? (_renderScriptBlurProcessor = new RenderScriptBlurProcessor(Activity));

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // The fullscreen flag is set on the host activity's window, so it affects the whole
            // activity, not just this fragment.
            Activity.Window.AddFlags(WindowManagerFlags.Fullscreen);
            var view = this.BindingInflate(Resource.Layout.WelcomeView, container, false);
            InitializeUi(view);
            InitializeBindings();
            _fadeInAnimation = AnimationUtils.LoadAnimation(Activity, Resource.Animation.abc_fade_in);
            _fadeOutAnimation = AnimationUtils.LoadAnimation(Activity, Resource.Animation.abc_fade_out);
            // The fade-out end handler hides the static background once it has faded, and it is
            // removed again in OnDestroyView.
            _fadeOutAnimation.AnimationEnd += FadeOutAnimation_AnimationEnd;

            // This is an exact string comparison; any other value is passed to DecodeFileAsync as
            // a file path.
            if (ViewModel.Background == "bg_blurred")
            {
                _welcomeViewBackgroundImage.LoadImage(ViewModel.Background);
            }
            else
            {
                var imageAwaiter = BitmapFactory.DecodeFileAsync(ViewModel.Background).GetAwaiter();
                // The continuations chain decode, then blur, then display. GetResult rethrows if
                // the decode or blur task failed.
                imageAwaiter.OnCompleted(() =>
                {
                    var blurredBitmapAwaiter = RenderScriptBlurProcessor.Blur(imageAwaiter.GetResult(), 25f, 10).GetAwaiter();
                    blurredBitmapAwaiter.OnCompleted(() =>
                    {
                        var bluredBitmap = blurredBitmapAwaiter.GetResult();
                        // If blurring returns null, the bundled image is loaded and the fade-out
                        // never starts, so the static background stays visible.
                        if (bluredBitmap != null)
                        {
                            _welcomeViewStaticBackgroundImage.StartAnimation(_fadeOutAnimation);
                            _welcomeViewBackgroundImage.SetImageBitmap(bluredBitmap);
                            _welcomeViewBackgroundImage.StartAnimation(_fadeInAnimation);
                        }
                        else
                        {
                            _welcomeViewBackgroundImage.LoadImage("bg_blurred");
                        }
                    });
                });
            }

            return view;
        }

        private void FadeOutAnimation_AnimationEnd(object sender, Animation.AnimationEndEventArgs e)
        {
            // Setting it to Gone after the fade keeps the static image from reappearing once the
            // animation has ended.
            _welcomeViewStaticBackgroundImage.Visibility = ViewStates.Gone;
        }

        private void InitializeBindings()
        {
            var set = this.CreateBindingSet<WelcomeView, WelcomeViewModel>();
            set.Bind(_welcomeViewProgressBar).For(v => v.Progress).To(vm => vm.Progress);
            set.Bind(_welcomeViewWelcomeToTextView).To(vm => vm.WelcomeToText);
            set.Bind(_welcomeViewSiteNameTextView).To(vm => vm.SiteName);
            set.Bind(_welcomeViewSponsoredByTextView).To(vm => vm.SponsoredByText);
            // The sponsored-by text, card and image are all hidden based on SponsoredByImage
            // through StringNullCheckConverter, so the text follows the image rather than
            // SponsoredByText.
            set.Bind(_welcomeViewSponsoredByTextView).For(v => v.BindHidden()).To(vm => vm.SponsoredByImage).WithConversion<StringNullCheckConverter>();
            set.Bind(_welcomeViewSponsoredByCardView).For(v => v.BindHidden()).To(vm => vm.SponsoredByImage).WithConversion<StringNullCheckConverter>();
            set.Bind(_welcomeViewSponsoredByImageView).For(v => v.BindImagePath()).To(vm => vm.SponsoredByImage);
            set.Bind(_welcomeViewSponsoredByImageView).For(v => v.BindHidden()).To(vm => vm.SponsoredByImage).WithConversion<StringNullCheckConverter>();
            set.Bind(_welcomeViewWelcomeToTextView).For(v => v.BindTestIdentifier()).To(vm => vm.WelcomeToTestIdentifier);
            set.Apply();
        }

        public override void OnDestroyView()
        {
            if (_fadeOutAnimation != null)
            {
                _fadeOutAnimation.AnimationEnd -= FadeOutAnimation_AnimationEnd;
            }
            base.OnDestroyView();
        }

        public override bool OnBackButtonPressed()
        {
            // Returning true consumes the back press without calling the base, so back does
            // nothing on this screen.
            return true;
        }

        private void InitializeUi(View view)
        {
            _welcomeViewBackgroundImage = view.FindViewById<ImageView>(Resource.Id.welcomeViewBackgroundImage);
            _welcomeViewStaticBackgroundImage = view.FindViewById<ImageView>(Resource.Id.welcomeViewStaticBackgroundImage);
            _welcomeViewWelcomeToTextView = view.FindViewById<TextView>(Resource.Id.welcomeViewWelcomeToTextView);
            _welcomeViewSiteNameTextView = view.FindViewById<TextView>(Resource.Id.welcomeViewSiteNameTextView);
            _welcomeViewSponsoredByTextView = view.FindViewById<TextView>(Resource.Id.welcomeViewSponsoredByTextView);
            _welcomeViewSponsoredByCardView = view.FindViewById<CardView>(Resource.Id.welcomeViewSponsoredByCardView);
            _welcomeViewSponsoredByImageView = view.FindViewById<ImageView>(Resource.Id.welcomeViewSponsoredByImageView);
            _welcomeViewProgressBar = view.FindViewById<ProgressBar>(Resource.Id.welcomeViewProgressBar);

            // SponsoredByImage is read only once, at view creation. With no sponsor image, both
            // texts get a vertical bias of 0.5, which centres them in their constraints. Later
            // changes to the value hide or show the sponsor views through the bindings but do not
            // move the texts.
            if (string.IsNullOrEmpty(ViewModel.SponsoredByImage))
            {
                ((ConstraintLayout.LayoutParams)_welcomeViewSiteNameTextView.LayoutParameters).VerticalBias = 0.5f;
                ((ConstraintLayout.LayoutParams)_welcomeViewWelcomeToTextView.LayoutParameters).VerticalBias = 0.5f;
            }
        }
    }
}
