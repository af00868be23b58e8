/*
 * Builds the onboarding screen shown while the app tries to join the range's Wi-Fi. It inflates
 * the layout, looks up its views, fills them with localized and HTML-styled text, and then binds
 * them to ConnectViewModel. The view model's Connecting flag switches between a progress overlay
 * and a troubleshooting layout with retry, cancel and open-settings actions. The view lookups must
 * finish before the bindings are created, because the bindings target the fields those lookups
 * set.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Droid.Shared.Shared.Classes;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding;
using Strings = SyvaTro.DrivingRangeApp.Resources.Strings;
using SyvaTro.DrivingRangeApp.Extensions.Translation;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Onboarding
{
    public class ConnectFragment : BaseActivityFlowFragment<ConnectViewModel>
    {
        /// <summary>
        /// Assigned in InitializeNoConnectionUi; stays null if the layout lacks the id, and the
        /// binding set then receives null for it.
        /// </summary>
        private View _unableToConnectLayout;
        /// <summary>
        /// Assigned in InitializeOldConnectionUi, which runs after InitializeNoConnectionUi.
        /// </summary>
        private View _connectingOverlay;
        private Button _tryButton;
        private TextView _cancelButton;
        private TextView _stepOneTextView;

        protected override bool EnableImmersiveMode => false;

        public ConnectFragment()
        {
        }

        /// <summary>
        /// Constructor the Xamarin runtime calls when it wraps an existing Java object; it only
        /// passes the handle to the base class.
        /// </summary>
        protected ConnectFragment(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base result is discarded and the view inflated below is returned in its place.
            base.OnCreateView(inflater, container, savedInstanceState);

            // attachToRoot is false because the fragment manager adds the returned view to the
            // container itself.
            var view = inflater.Inflate(Resource.Layout.fragment_onboarding_connect, container, false);

            InitializeUi(view);
            // Must come after InitializeUi, since every Bind call below reads a field that
            // InitializeUi assigns.
            InitializeBindings();

            return view;
        }

        private void InitializeBindings()
        {
            using var set = this.CreateBindingSet<ConnectFragment, ConnectViewModel>();
            // Both this line and the next read Connecting: when it is true the overlay shows and
            // the error layout hides, and when it is false the reverse holds.
            set.Bind(_connectingOverlay).For(v => v.BindVisible()).To(vm => vm.Connecting);
            set.Bind(_unableToConnectLayout).For(v => v.BindHidden()).To(vm => vm.Connecting);
            set.Bind(_cancelButton).For(v => v.BindClick()).To(vm => vm.CloseCommand);
            // No For clause, so the Button's default binding target is used, and the command
            // receives true as its parameter.
            set.Bind(_tryButton).To(vm => vm.ConnectToRangeWifi).CommandParameter(true);
            set.Bind(_stepOneTextView).For(v => v.BindClick()).To(vm => vm.OpenSettingsCommand);
        }

        /// <summary>
        /// Returns true for every back press, whatever the Connecting state.
        /// </summary>
        public override bool OnBackButtonPressed() => true;

        private void InitializeUi(View view)
        {
            InitializeNoConnectionUi(view);
            InitializeOldConnectionUi(view);
        }

        private void InitializeOldConnectionUi(View view) =>
            view?.Let(it =>
            {
                // The null-conditional Let skips the styling when the layout has no such TextView.
                it.FindViewById<TextView>(Resource.Id.textViewConnecting)
                    ?.Let(textView =>
                    {
                        textView.SetText(Strings.ConnectingText, TextView.BufferType.Normal);
                        // Arguments are the shadow radius 3, horizontal offset 0 and vertical
                        // offset 2, followed by the shadow colour.
                        textView.SetShadowLayer(
                            3f,
                            0f,
                            2f,
                            Constants.Colors.ShadowColor.ToAndroidColor());
                    });

                _connectingOverlay = it.FindViewById(Resource.Id.progress_layout);
            });

        private void InitializeNoConnectionUi(View view) =>
            view?.Let(it =>
            {
                var textView = it.FindViewById<TextView>(Resource.Id.textViewTryConnectToWifiTitle);
                _stepOneTextView = it.FindViewById<TextView>(Resource.Id.step_one_textview);
                var stepTwoTextView = it.FindViewById<TextView>(Resource.Id.step_two_textview);
                var stepThreeTextView = it.FindViewById<TextView>(Resource.Id.step_three_textview);
                var textContainer = it.FindViewById<LinearLayout>(Resource.Id.score_and_info_container);

                var guideTitleTextView = it.FindViewById<TextView>(Resource.Id.textViewCancel);
                var stepFourTextView = it.FindViewById<TextView>(Resource.Id.connection_step4_text);

                _tryButton = it.FindViewById<Button>(Resource.Id.btn_connect);
                _cancelButton = it.FindViewById<TextView>(Resource.Id.onboarding_cancel_btn);
                _unableToConnectLayout = it.FindViewById(Resource.Id.layout_connection_error);

                textView?.SetText(Strings.UnableToConnectTitle, TextView.BufferType.Normal);
                _cancelButton?.SetText(Strings.Cancel, TextView.BufferType.Normal);
                guideTitleTextView?.SetText(Strings.UnableToConnectGuideTitle, TextView.BufferType.Normal);
                stepFourTextView?.SetText(Strings.UnableToConnectPassword, TextView.BufferType.Normal);

                // The placeholder value is wrapped in bold and underline tags and passed to
                // TranslateFormat, and Html.FromHtml parses the result into styled spans.
                // ModeCompact separates block-level elements with single line breaks.
                _stepOneTextView?.SetText(Html.FromHtml(
                    Strings.UnableToConnectGuideStep1.TranslateFormat(
                        "settings",
                        Strings.DeviceSettings.ToHTMLBold().ToHTMLUnderlined()),
                    FromHtmlOptions.ModeCompact),
                    TextView.BufferType.Normal);

                // Follows the same pattern as step one, with the named placeholder filled by a
                // bold literal string.
                stepTwoTextView?.SetText(Html.FromHtml(
                    Strings.UnableToConnectGuideStep2.TranslateFormat(
                        "ssid",
                        "SyvaTroRange".ToHTMLBold()),
                    FromHtmlOptions.ModeCompact),
                    TextView.BufferType.Normal);

                stepThreeTextView?.SetText(Html.FromHtml(
                    Strings.UnableToConnectGuideStep3.TranslateFormat(
                        "password",
                        "SyvaTro".ToHTMLBold()),
                    FromHtmlOptions.ModeCompact),
                    TextView.BufferType.Normal);

                textContainer?.Let(container =>
                {
                    // Rounds the container's outline using a corner value of 8 and this fragment's
                    // Context.
                    container.AddOutlineProvider(new RoundedCornersOutlineProvider(Context, 8));
                });

                // Sets the label of the button that is bound to ConnectToRangeWifi above.
                _tryButton?.SetText(Strings.UnableToConnectReconnect, TextView.BufferType.Normal);
            });
    }
}
