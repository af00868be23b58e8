/*
 * Shows the quick-login tab: two rounded image buttons, their four title labels and a quick-login
 * card, all driven by QuickLoginConnectViewModel. OnCreateView inflates the layout, looks up each
 * view, rounds the corners of the two images, and then wires everything to the view model in
 * InitializeBindings. That binding step reads the fields filled by the lookups, so it has to come
 * after them. The simulator image and the card both trigger the same ShowQuickLoginCommand.
 * OnResume reapplies the status bar settings declared by the two overrides below.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Orientation = Android.Content.PM.ScreenOrientation;
using Serilog;
using SyvaTro.AppCore.UiHelpers.OutlineProviders;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Home;

namespace SyvaTro.DrivingRangeApp.Droid.Views.MainScreen.QuickLogin
{
    [Register("syvatro.drivingrangeapp.droid.views.QuickLoginConnectView")]
    public class QuickLoginConnectView : BaseTabFragment<QuickLoginConnectViewModel>
    {
        private ImageView _playInSimulatorImage;
        private ImageView _playOnRangeImage;
        private TextView _playInSimulatorTopTitle;
        private TextView _playInSimulatorBottomTitle;
        private TextView _playOnRangeTopTitle;
        private TextView _playOnRangeBottomTitle;
        private QuickLoginCardView _quickLoginCardView;

        protected override bool LightStatusBar { get; } = false;

        /// <summary>
        /// Black at alpha 50 out of 255, so the bar is about 20 percent opaque.
        /// </summary>
        protected override Color StatusBarColor { get; } = Color.Argb(50, 0, 0, 0);

        public override int FragmentContainerId { get; } = Resource.Layout.QuickLoginConnectView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // attachToRoot is false because the fragment manager adds the returned view to the
            // container itself, and attaching it here as well would give the view two parents.
            var rootView = inflater.Inflate(FragmentContainerId, container, false);

            _playInSimulatorImage = rootView?.FindViewById<ImageView>(Resource.Id.playInSimulatorImage);
            _playOnRangeImage = rootView?.FindViewById<ImageView>(Resource.Id.playOnRangeBtn);
            _playOnRangeImage.SetTestIdentifier("PlayOnRangeButton");
            _playInSimulatorTopTitle = rootView?.FindViewById<TextView>(Resource.Id.playInSimulatorTopTitleLabel);
            _playInSimulatorBottomTitle = rootView?.FindViewById<TextView>(Resource.Id.playInSimulatorBottomTitleLabel);
            _playOnRangeTopTitle = rootView?.FindViewById<TextView>(Resource.Id.playOnRangeTopTitleLabel);
            _playOnRangeBottomTitle = rootView?.FindViewById<TextView>(Resource.Id.playOnRangeBottomTitleLabel);
            _quickLoginCardView = rootView?.FindViewById<QuickLoginCardView>(Resource.Id.quickLoginCardView);

            // A single provider, built from an 8 dp radius converted to pixels for this screen, is
            // shared by both images.
            var outline = new RoundedCornersOutlineProvider(
                Conversions.DpToPx(8f, Context));

            if (_playInSimulatorImage != null)
            {
                _playInSimulatorImage.OutlineProvider = outline;
                // ClipToOutline makes the image content itself follow the rounded outline; without
                // it the outline shapes only the shadow.
                _playInSimulatorImage.ClipToOutline = true;
            }

            if (_playOnRangeImage != null)
            {
                _playOnRangeImage.OutlineProvider = outline;
                _playOnRangeImage.ClipToOutline = true;
            }

            // This must run after the lookups above, because the binding set reads these fields; a
            // view that was not found is still null at this point.
            InitializeBindings();

            return rootView;
        }

        public override void OnResume()
        {
            base.OnResume();
            // This runs on every resume rather than once at creation, so the bar is set again each
            // time the fragment returns to the foreground.
            SetStatusBarColor();
        }

        private void InitializeBindings()
        {
            // The bindings are applied when the set is disposed at the end of this using block, so
            // every Bind call has to be inside it.
            using (var bindingSet = CreateBindingSet())
            {
                bindingSet
                    .Bind(_playInSimulatorImage)
                    .For(v => v.BindClick())
                    .To(vm => vm.ShowQuickLoginCommand);

                bindingSet
                    .Bind(_playOnRangeImage)
                    .For(v => v.BindClick())
                    .To(vm => vm.PlayOnRangeCommand);

                bindingSet
                    .Bind(_playInSimulatorTopTitle)
                    .To(vm => vm.PlayInSimulatorTopTitle);

                bindingSet
                    .Bind(_playInSimulatorBottomTitle)
                    .To(vm => vm.PlayInSimulatorBottomTitle);

                bindingSet
                    .Bind(_playOnRangeTopTitle)
                    .To(vm => vm.PlayOnRangeTopTitle);

                bindingSet
                    .Bind(_playOnRangeBottomTitle)
                    .To(vm => vm.PlayOnRangeBottomTitle);

                // QuickLoginText and OnCardClickedCommand are the card's own properties, so For
                // names each one explicitly instead of using a default binding target.
                bindingSet
                    .Bind(_quickLoginCardView)
                    .For(v => v.QuickLoginText)
                    .To(vm => vm.QuickLoginTitle);

                bindingSet
                    .Bind(_quickLoginCardView)
                    .For(v => v.OnCardClickedCommand)
                    .To(vm => vm.ShowQuickLoginCommand);
            }
        }
    }
}
