/*
 * A quick-login panel that lets the user sign in either by scanning a QR code with the camera or
 * by typing a PIN, and shows a camera-permission prompt when the camera is not allowed. The
 * private State value picks which child views are visible and where the switch link sits;
 * OnSwitchTextClicked toggles it, and ActivateCamera forces it to Camera. Setting
 * HasCameraPermission attaches the scanner fragment into the camera frame and starts or resumes
 * analysis. Decoded QR text and entered PINs leave the view only through the bound commands, and
 * each runs only when CanExecute allows it.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Fragment.App;
using SyvaTro.AppCore.UiHelpers.OutlineProviders;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using ZXing;
using ZXing.Mobile;

namespace SyvaTro.DrivingRangeApp.Droid.Views.MainScreen.QuickLogin
{
    /// <summary>
    /// Gives the class a fixed Java-side name, so layout XML can reference it by that name.
    /// </summary>
    [Register("syvatro.drivingrangeapp.droid.views.QuickLoginScannerQR")]
    public class QuickLoginScannerQRView : ConstraintLayout
    {
        private RelativeLayout _scannerContainer;
        private RelativeLayout _pinEntryContainer;

        private ImageView _scannerBlurImageView;
        private FrameLayout _cameraFrame;
        private TextView _giveAccessTextView;
        private TextView _allowCameraTextView;
        private TextView _switchViewTextView;
        private TextView _pinDescriptionTextView;
        private TextView _scanQrDescriptionTextView;
        private ImageView _infoImageView;

        private PinEntryView _pinEntryView;

        private string _usePinInsteadText;
        private string _useCameraText;

        /// <summary>
        /// Starts as Permission, the enum's first value, until permission or a switch click changes
        /// it.
        /// </summary>
        private State _currentState;
        /// <summary>
        /// Created once in SetupViews and reused; it is only placed into the camera frame by
        /// StartScannerPreview.
        /// </summary>
        private UnderpedZXingScannerFragment _scannerFragment;

        private IAnalyticsService _analyticsService;

        /// <summary>
        /// Kept for its SupportFragmentManager, which hosts the scanner fragment.
        /// </summary>
        private MvvmCross.Platforms.Android.Views.MvxActivity _parentActivity;

        private bool _hasCameraPermission;
        private ICommand _requestCameraPermissionCommand;
        private MobileBarcodeScanningOptions _scanningOptions;

        public bool HasCameraPermission
        {
            get => _hasCameraPermission;
            // The order matters: StartScannerPreview may move the state to Camera, and
            // SetScannerVisibilityState then shows the views for that final state.
            set
            {
                _hasCameraPermission = value;
                StartScannerPreview();
                SetScannerVisibilityState();
            }
        }

        public string UsePinInsteadText
        {
            get => _usePinInsteadText;
            set
            {
                _usePinInsteadText = value;
                UpdateSwitchTextView();
            }
        }

        public string UseCameraText
        {
            get => _useCameraText;
            set
            {
                _useCameraText = value;
                UpdateSwitchTextView();
            }
        }

        /// <summary>
        /// These four properties read and write the child TextViews directly, so they only work
        /// after Initialize has found those views.
        /// </summary>
        public string AllowCameraAccessText { get => _allowCameraTextView.Text; set => _allowCameraTextView.Text = value; }
        public string GiveAccessText { get => _giveAccessTextView.Text; set => _giveAccessTextView.Text = value; }
        public string PinDescriptionText { get => _pinDescriptionTextView.Text; set => _pinDescriptionTextView.Text = value; }
        public string ScanQrDescriptionText { get => _scanQrDescriptionTextView.Text; set => _scanQrDescriptionTextView.Text = value; }
        /// <summary>
        /// Checked in ScanResultCallback, so while it is true, decoded codes are dropped but the
        /// camera keeps scanning.
        /// </summary>
        public bool PauseAnalyzing { get; set; }
        public ICommand PinEnteredCommand { get; set; }
        public ICommand QrCodeFoundCommand { get; set; }
        public ICommand RequestCameraPermissionCommand
        {
            get => _requestCameraPermissionCommand;
            set
            {
                _requestCameraPermissionCommand = value;

                // Removing before adding keeps exactly one click handler, however many times the
                // command is reassigned.
                _giveAccessTextView.Click -= OnGiveAccessClicked;
                _giveAccessTextView.Click += OnGiveAccessClicked;
            }
        }

        /// <summary>
        /// Runtime wrapping constructor; it skips Initialize, so on this path the child view fields
        /// stay unset.
        /// </summary>
        protected QuickLoginScannerQRView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public QuickLoginScannerQRView(Context context) : base(context)
        {
            Initialize(context);
        }

        public QuickLoginScannerQRView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context);
        }

        public QuickLoginScannerQRView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize(context);
        }

        public QuickLoginScannerQRView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Initialize(context);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detaches the handlers added in SetupViews and RequestCameraPermissionCommand,
                // and stops any scan still analyzing.
                _pinEntryView.PinEntered -= OnPinEntered;
                _giveAccessTextView.Click -= OnGiveAccessClicked;
                _switchViewTextView.Click -= OnSwitchTextClicked;
                if (_scannerFragment.IsAnalyzing)
                {
                    _scannerFragment.StopScanning();
                }
            }

            base.Dispose(disposing);
        }

        public void StopScannerPreview()
        {
            // Safe to call at any time; it does nothing unless a scan is currently analyzing.
            if (_scannerFragment != null && _scannerFragment.IsAnalyzing)
            {
                _scannerFragment.StopScanning();
            }
        }

        public void ShowPinKeyboard()
        {
            // Outside Pin state the PIN field is hidden, so the keyboard request is ignored.
            if (_currentState == State.Pin)
            {
                _pinEntryView.ShouldShowKeyboard = true;
            }
        }

        private void Initialize(Context context)
        {
            // The view must be created by a QuickLoginFlowActivity, because its fragment manager
            // hosts the scanner; any other context throws.
            if ((!(context is QuickLoginFlowActivity parentActivity)))
            {
                throw new Java.IO.InvalidObjectException("No valid parent activity");
            }

            _parentActivity = parentActivity;

            // Inflating with attachToRoot true makes this ConstraintLayout the parent of the
            // layout's children, which UpdateSwitchTextView relies on for its layout params.
            var view = LayoutInflater.From(context)?.Inflate(Resource.Layout.QuickLoginQRScanner, this, true);

            _scannerContainer = view?.FindViewById<RelativeLayout>(Resource.Id.scanner_container);
            _pinEntryContainer = view?.FindViewById<RelativeLayout>(Resource.Id.pin_entry_container);
            _scannerBlurImageView = view?.FindViewById<ImageView>(Resource.Id.scanner_blur_image_view);
            _cameraFrame = view?.FindViewById<FrameLayout>(Resource.Id.camera_frame);
            _allowCameraTextView = view?.FindViewById<TextView>(Resource.Id.allow_camera_text_view);
            _giveAccessTextView = view?.FindViewById<TextView>(Resource.Id.give_access_text_view);
            _switchViewTextView = view?.FindViewById<TextView>(Resource.Id.switch_text_view);
            _pinDescriptionTextView = view?.FindViewById<TextView>(Resource.Id.pin_description_text_view);
            _scanQrDescriptionTextView = view?.FindViewById<TextView>(Resource.Id.scan_qr_text_view);
            _infoImageView = view?.FindViewById<ImageView>(Resource.Id.info_image_view);
            _pinEntryView = view?.FindViewById<PinEntryView>(Resource.Id.pin_entry_view);

            // Fails fast if the layout lacks any expected child, since later methods use these
            // fields without null checks.
            if (_scannerContainer == null || _giveAccessTextView == null || _allowCameraTextView == null || _infoImageView == null
                || _cameraFrame == null || _pinEntryView == null || _switchViewTextView == null || _pinDescriptionTextView == null
                || _pinEntryContainer == null || _scannerBlurImageView == null || _scanQrDescriptionTextView == null)
            {
                throw new Java.IO.InvalidObjectException("child views are null, cannot use them.");
            }

            _analyticsService = MvvmCross.Mvx.IoCProvider.Resolve<IAnalyticsService>();

            // Decodes only QR codes, waits 2500 ms between continuous results, and lets
            // SelectLowestResolutionMatchingDisplayAspectRatio choose the preview size.
            _scanningOptions = new MobileBarcodeScanningOptions
            {
                AutoRotate = true,
                PossibleFormats = new System.Collections.Generic.List<BarcodeFormat> { BarcodeFormat.QR_CODE },
                DelayBetweenContinuousScans = 2500,
                CameraResolutionSelector = SelectLowestResolutionMatchingDisplayAspectRatio,
            };

            SetupViews();
        }

        /// <summary>
        /// Picks a camera preview size close to the on-screen frame's shape and logs the choice to
        /// analytics.
        /// </summary>
        private CameraResolution SelectLowestResolutionMatchingDisplayAspectRatio(System.Collections.Generic.List<CameraResolution> availableResolutions)
        {
            // Before the frame is laid out its width is 0, so it returns null rather than divide
            // by zero.
            if (_cameraFrame?.Width == 0)
            {
                return null;
            }
            CameraResolution result = null;
            var aspectTolerance = 0.2;
            // The ratio is height over width, while the candidates below are compared as width
            // over height, which matches a portrait frame against landscape camera sizes.
            var targetRatio = (double)_cameraFrame.Height / _cameraFrame.Width;
            var targetHeight = _cameraFrame.Height;
            var minDiff = Double.MaxValue;
            // NV21 bits per pixel, used to estimate the byte size of one preview frame.
            var bitsPerPixel = ImageFormat.GetBitsPerPixel(ImageFormatType.Nv21);

            // A candidate passes if its ratio is within 0.2 of the target, its height is above
            // 360, and one NV21 frame fits in 480,000 bytes. For a 1080x1440 frame (ratio 1.333),
            // 640x480 passes (ratio 1.333, 640*480*12/8 = 460,800 bytes), while 1280x720 fails on
            // both ratio and size.
            foreach (var resolution in availableResolutions.Where(r =>
                Math.Abs((double)r.Width / r.Height - targetRatio) < aspectTolerance
                && r.Height > 360
                && r.Height * r.Width * bitsPerPixel / 8 <= 480 * 1000))
            {
                if (Math.Abs(resolution.Height - targetHeight) < minDiff)
                {
                    minDiff = Math.Abs(resolution.Height - targetHeight);
                }

                // Because result is set on every pass, the value returned is the last passing
                // entry in list order, or null if none pass.
                result = resolution;
            }

            // Anonymous objects print as "{ x = 640, y = 480 }", so Available is those strings
            // joined; Selected becomes "NULL" when nothing matched.
            _analyticsService?.TrackEvent("SetCameraResolution",
                new System.Collections.Generic.Dictionary<string, string>
                {
                    { "Available", string.Concat(availableResolutions.Select(r => new { x = r.Width, y = r.Height })) },
                    { "Selected", result != null ? $"{result.Width} x {result.Height}" : "NULL" }
                });
            return result;
        }

        private void SetupViews()
        {
            // One 8 dp rounded-corner outline provider is shared by the scanner container, the PIN
            // container and the blur image.
            var outlineProviderRadius = Conversions.DpToPx(8.0f, Context);
            var rcOutlineProvider = new RoundedCornersOutlineProvider(outlineProviderRadius);
            _scannerContainer.AddOutlineProvider(rcOutlineProvider);
            _pinEntryContainer.AddOutlineProvider(rcOutlineProvider);
            _scannerBlurImageView.AddOutlineProvider(rcOutlineProvider);

            // Initial text, shown until UsePinInsteadText or UseCameraText is bound and calls
            // UpdateSwitchTextView.
            _switchViewTextView.Text = SyvaTro.DrivingRangeApp.Resources.Strings.QuickLoginUsePin;
            _switchViewTextView.Click += OnSwitchTextClicked;
            _pinEntryView.PinEntered += OnPinEntered;
            // The fragment is only built here; it is attached to the screen later, once camera
            // permission is known.
            _scannerFragment = GetScannerFragment();
        }

        private void OnPinEntered(object sender, string pin)
        {
            // A missing command or a false CanExecute drops the PIN.
            if (PinEnteredCommand?.CanExecute(pin) ?? false)
            {
                PinEnteredCommand.Execute(pin);
            }
        }

        private void OnGiveAccessClicked(object sender, EventArgs e)
        {
            if (RequestCameraPermissionCommand != null && RequestCameraPermissionCommand.CanExecute(null))
            {
                RequestCameraPermissionCommand.Execute(null);
            }
        }

        private void OnSwitchTextClicked(object sender, EventArgs e)
        {
            // From Camera or Permission it goes to PIN entry and pauses analysis so no codes are
            // decoded while hidden.
            if (_currentState == State.Camera || _currentState == State.Permission)
            {
                _currentState = State.Pin;
                _scannerFragment?.PauseAnalysis();
                SetScannerVisibilityState();
                _pinEntryView.ShouldShowKeyboard = true;
            }
            else
            {
                // Going back returns to Camera only with permission, otherwise to the permission
                // prompt; only Camera restarts scanning.
                _currentState = HasCameraPermission ? State.Camera : State.Permission;
                SetScannerVisibilityState();
                _pinEntryView.ShouldShowKeyboard = false;

                if (_currentState == State.Camera)
                {
                    ActivateCamera();
                }
            }

            // Runs after the state change so the link text and position match the new state.
            UpdateSwitchTextView();
        }

        private void StartScannerPreview()
        {
            // Skips if there is no fragment, it is already scanning or attached, or permission is
            // missing, so the fragment is placed at most once.
            if (_scannerFragment == null || _scannerFragment.IsAnalyzing || _scannerFragment.IsAdded || !HasCameraPermission)
            {
                return;
            }

            // Puts the scanner fragment into the camera frame with a fade.
            _parentActivity.SupportFragmentManager.BeginTransaction()
                .Replace(Resource.Id.camera_frame, _scannerFragment)
                .SetTransition(FragmentTransaction.TransitFragmentFade)
                .Commit();
            // Also switches the state to Camera, even if the user was on PIN entry.
            ActivateCamera();
        }

        private void SetScannerVisibilityState()
        {
            // Every case sets all eight views, so the result never depends on the previous state.
            // Permission shows the blurred placeholder with the access prompt, Camera shows the
            // live frame, and Pin shows only the PIN container.
            switch (_currentState)
            {
                case State.Permission:
                    _pinEntryContainer.Visibility = ViewStates.Gone;
                    _cameraFrame.Visibility = ViewStates.Gone;
                    _scannerBlurImageView.Visibility = ViewStates.Visible;
                    _scannerContainer.Visibility = ViewStates.Visible;
                    _scanQrDescriptionTextView.Visibility = ViewStates.Visible;
                    _allowCameraTextView.Visibility = ViewStates.Visible;
                    _giveAccessTextView.Visibility = ViewStates.Visible;
                    _infoImageView.Visibility = ViewStates.Visible;
                    break;
                case State.Camera:
                    _scannerContainer.Visibility = ViewStates.Visible;
                    _cameraFrame.Visibility = ViewStates.Visible;
                    _scanQrDescriptionTextView.Visibility = ViewStates.Visible;
                    _scannerBlurImageView.Visibility = ViewStates.Gone;
                    _pinEntryContainer.Visibility = ViewStates.Gone;
                    _allowCameraTextView.Visibility = ViewStates.Gone;
                    _giveAccessTextView.Visibility = ViewStates.Gone;
                    _infoImageView.Visibility = ViewStates.Gone;
                    break;
                case State.Pin:
                    _pinEntryContainer.Visibility = ViewStates.Visible;
                    _scannerContainer.Visibility = ViewStates.Gone;
                    _cameraFrame.Visibility = ViewStates.Gone;
                    _scannerBlurImageView.Visibility = ViewStates.Gone;
                    _scanQrDescriptionTextView.Visibility = ViewStates.Gone;
                    _allowCameraTextView.Visibility = ViewStates.Gone;
                    _giveAccessTextView.Visibility = ViewStates.Gone;
                    _infoImageView.Visibility = ViewStates.Gone;
                    break;
            }
        }

        private void UpdateSwitchTextView()
        {
            // Assumes the switch link's params are ConstraintLayout params, which holds because it
            // is a direct child of this view.
            var switchTextViewLayoutParams = _switchViewTextView.LayoutParameters as LayoutParams;
            if (_currentState == State.Pin)
            {
                // In Pin state the link sits directly below the PIN container, with its bottom
                // constraint cleared.
                switchTextViewLayoutParams.TopToBottom = _pinEntryContainer.Id;
                switchTextViewLayoutParams.BottomToBottom = LayoutParams.Unset;
                // Changing the layout params in place does not relayout by itself, hence
                // RequestLayout.
                _switchViewTextView.RequestLayout();
                _switchViewTextView.Text = UseCameraText;
            }
            else
            {
                switchTextViewLayoutParams.TopToBottom = LayoutParams.Unset;
                // In the other states the link is pinned to the bottom of this view, with its top
                // constraint cleared.
                switchTextViewLayoutParams.BottomToBottom = Id;
                _switchViewTextView.RequestLayout();
                _switchViewTextView.Text = UsePinInsteadText;
            }
        }

        /// <summary>
        /// Resumes an attached fragment; otherwise it starts scanning with this view's callback and
        /// options.
        /// </summary>
        private void ActivateCamera()
        {
            _currentState = State.Camera;
            if (_scannerFragment.IsAdded)
            {
                _scannerFragment.ResumeAnalysis();
            }
            else
            {
                _scannerFragment.StartScanning(ScanResultCallback, _scanningOptions);
            }
        }

        /// <summary>
        /// A plain empty View is supplied as the custom overlay, so the scanner shows no overlay of
        /// its own.
        /// </summary>
        private UnderpedZXingScannerFragment GetScannerFragment() => new UnderpedZXingScannerFragment()
        {
            CustomOverlayView = new View(Context),
            UseCustomOverlayView = true,
            BarcodeCallback = ScanResultCallback,
            ScanningOptions = _scanningOptions
        };

        private void ScanResultCallback(ZXing.Result result)
        {
            // Drops results while PauseAnalyzing is set or when nothing was decoded.
            if (PauseAnalyzing || result == null)
            {
                return;
            }

            // Only the decoded text goes to the command, and only if CanExecute allows it.
            if (QrCodeFoundCommand?.CanExecute(result.Text) ?? false)
            {
                QrCodeFoundCommand.Execute(result.Text);
            }
        }

        /// <summary>
        /// Permission is the default value, so a new view starts on the permission prompt.
        /// </summary>
        private enum State
        {
            Permission,
            Camera,
            Pin
        }
    }
}
