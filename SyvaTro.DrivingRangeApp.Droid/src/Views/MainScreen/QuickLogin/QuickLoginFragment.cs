/*
 * Runs the quick login screen as an MvvmCross fragment inside the quick login flow activity,
 * connecting a combined QR scanner and PIN view to its view model. OnCreateView inflates the
 * layout, finds three child views and binds them. OnStart asks the view model for camera
 * permission, OnResume shows the PIN keyboard, and OnDestroyView stops the scanner preview. Back
 * presses and taps on the back button both run the view model's close command. Banner requests
 * from the view model reach the fragment through a bound interaction and are passed on to the host
 * activity.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.Lifecycle;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;
using SyvaTro.AppCore.UiHelpers.OutlineProviders;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Models.Shared;
using SyvaTro.DrivingRangeApp.ViewModels.MainScreen.QuickLogin;

namespace SyvaTro.DrivingRangeApp.Droid.Views.MainScreen.QuickLogin
{
    /// <summary>
    /// Shown in the container of the activity that hosts QuickLoginFlowViewModel and added to the
    /// back stack, so a back navigation can pop it.
    /// </summary>
    [MvxFragmentPresentation(
        AddToBackStack = true,
        FragmentContentId = Resource.Id.fragment_quick_login_container,
        ActivityHostViewModelType = typeof(QuickLoginFlowViewModel))]
    public class QuickLoginFragment : BaseFragment<QuickLoginViewModel>
    {
        private ImageView _backButton;
        private TextView _toolbarTitle;
        private QuickLoginScannerQRView _quickLoginScannerQrView;

        private IMvxInteraction<BannerInfo> _bannerInteraction;

        /// <summary>
        /// The setter unsubscribes from the previous interaction before it stores the new one, so
        /// replacing the interaction never leaves a second handler attached. Setting null only
        /// detaches.
        /// </summary>
        public IMvxInteraction<BannerInfo> BannerInteraction
        {
            get => _bannerInteraction;
            set
            {
                if (_bannerInteraction != null)
                    _bannerInteraction.Requested -= OnBannerInteractionRequested;
                
                _bannerInteraction = value;
                
                if (_bannerInteraction == null)
                    return;
                
                _bannerInteraction.Requested += OnBannerInteractionRequested;
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The callback is registered with this fragment as lifecycle owner, so it is tied to
            // the fragment's lifecycle. The `true` enables it, and when it fires it runs
            // CloseCommand instead of the default back behaviour.
            RequireActivity().OnBackPressedDispatcher.AddCallback(this, new OnBackPressedDispatcher(true, () => ViewModel.CloseCommand.Execute()));
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base call runs first, but its returned view is discarded in favour of the
            // binding-inflated one below.
            base.OnCreateView(inflater, container, savedInstanceState);

            // Passing `false` leaves attaching the view to the fragment manager instead of
            // inflating it into the container directly.
            var view = this.BindingInflate(Resource.Layout.fragment_quick_login, container, false);

            // Must run before InitializeBindings, because the bindings target the fields this call
            // assigns.
            InitializeUI(view);
            InitializeBindings();

            return view;
        }

        public override void OnStart()
        {
            base.OnStart();
            // Passes `true` on every start, while the scanner view's own bound command passes
            // `false`, so the view model receives a different parameter for each source.
            ViewModel.RequestCameraPermissionCommand.Execute(true);
        }

        public override void OnResume()
        {
            // Runs on every resume, including a return from another screen, before the base
            // resume.
            _quickLoginScannerQrView.ShowPinKeyboard();
            base.OnResume();
        }

        public override void OnDestroyView()
        {
            // Stops the camera preview before the base teardown, while the scanner view still
            // exists.
            _quickLoginScannerQrView.StopScannerPreview();
            
            base.OnDestroyView();
        }
        
        private void InitializeUI(View view)
        {
            _backButton = view.FindViewById<ImageView>(Resource.Id.fragment_quick_login_back);
            _toolbarTitle = view.FindViewById<TextView>(Resource.Id.fragment_quick_login_toolbar_title);
            _quickLoginScannerQrView = view.FindViewById<QuickLoginScannerQRView>(Resource.Id.fragment_quick_login_scanner);

            // Fails immediately if the layout lacks any of the three ids, instead of failing later
            // inside the bindings.
            if (_quickLoginScannerQrView == null || _toolbarTitle == null || _backButton == null)
                throw new Java.IO.InvalidObjectException("child views are null, cannot use them.");

            // Clips the back button to a circle.
            _backButton.AddOutlineProvider(new CircleOutlineProvider());
        }

        private void InitializeBindings()
        {
            // Disposing the binding set at the end of the method applies all the bindings declared
            // here.
            using var bindingSet = CreateBindingSet();

            // One-way, so the view model's interaction flows into the property setter, which then
            // subscribes to it.
            bindingSet.Bind(this)
                .For(v => v.BannerInteraction)
                .To(vm => vm.BannerInteraction)
                .OneWay();

            bindingSet.Bind(_toolbarTitle)
                .For(v => v.Text)
                .To(vm => vm.QuickLoginToolbarTitle);

            bindingSet.Bind(_backButton)
                .BindClick()
                .To(vm => vm.CloseCommand);

            bindingSet.Bind(_quickLoginScannerQrView)
                .For(v => v.PauseAnalyzing)
                .To(vm => vm.PauseAnalyzing);

            bindingSet.Bind(_quickLoginScannerQrView)
                .For(v => v.GiveAccessText)
                .To(vm => vm.GiveAccessText);

            bindingSet.Bind(_quickLoginScannerQrView)
                .For(v => v.UsePinInsteadText)
                .To(vm => vm.UsePinInsteadText);

            bindingSet.Bind(_quickLoginScannerQrView)
                .For(v => v.UseCameraText)
                .To(vm => vm.UseCameraText);

            bindingSet.Bind(_quickLoginScannerQrView)
                .For(v => v.AllowCameraAccessText)
                .To(vm => vm.AllowCameraAccessText);

            bindingSet.Bind(_quickLoginScannerQrView)
                .For(v => v.ScanQrDescriptionText)
                .To(vm => vm.QuickLoginDescriptionText);

            bindingSet.Bind(_quickLoginScannerQrView)
                .For(v => v.PinDescriptionText)
                .To(vm => vm.PinDescriptionText);

            bindingSet.Bind(_quickLoginScannerQrView)
                .For(v => v.PinEnteredCommand)
                .To(vm => vm.PinEnteredCommand);

            bindingSet.Bind(_quickLoginScannerQrView)
                .For(v => v.QrCodeFoundCommand)
                .To(vm => vm.QrCodeFoundCommand);

            bindingSet.Bind(_quickLoginScannerQrView)
                .For(v => v.RequestCameraPermissionCommand)
                .To(vm => vm.RequestCameraPermissionCommand)
                .CommandParameter(false);

            bindingSet.Bind(_quickLoginScannerQrView)
                .For(v => v.HasCameraPermission)
                .To(vm => vm.HasCameraPermission);
        }

        private void OnBannerInteractionRequested(object sender, MvxValueEventArgs<BannerInfo> e)
        {
            // The `as` cast with `?.` means the banner is shown only when the host is a
            // QuickLoginFlowActivity. Any other host ignores the request silently.
            var bannerInfo = e.Value;
            
            (RequireActivity() as QuickLoginFlowActivity)?.ShowBanner(bannerInfo.Text, bannerInfo.Duration);
        }
    }
}
