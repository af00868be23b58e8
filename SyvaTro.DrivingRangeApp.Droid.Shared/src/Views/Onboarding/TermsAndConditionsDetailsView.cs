/*
 * Shows terms-and-conditions content in a WebView inside a fragment placed in the settings host
 * activity's container. The content is either inline HTML from the view model or the view model's
 * link. A nested WebViewClient subclass raises an event when a page finishes, which clears the
 * view model's loading flag. It raises another when a mailto link is tapped, and the fragment
 * starts the resulting chooser; other links load in the same WebView. On the Tc page the
 * read-and-understood button starts disabled and is enabled the first time scrolling gets near the
 * bottom. Handlers are attached during OnCreateView and detached in OnDestroyView.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Attributes;
using MvvmCross.ViewModels;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Converters;
using SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Models.TermsAndConditions;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding;
using Color = Android.Graphics.Color;
using Resource = SyvaTro.DrivingRangeApp.Droid.Shared.Resource;
using StringsResources = SyvaTro.DrivingRangeApp.Resources.Strings;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Onboarding
{
    public class TermsAndConditionsDetailsView : BaseFragment<TermsAndConditionsDetailsViewModel>, IMvxOverridePresentationAttribute
    {
        private WebView _webView;
        private WebViewClientEx _webViewClient;
        private BigButton _readAndUnderstoodButton;
        private View _bottomGradient;
        /// <summary>
        /// Latches the first time the bottom is reached, so later scroll events do nothing; it is
        /// never reset for this fragment instance.
        /// </summary>
        private bool _reachedBottom;

        public TermsAndConditionsDetailsView()
        {
        }

        protected TermsAndConditionsDetailsView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.TermsAndConditionsDetails, container, false);
            SetShowDemoButtons(false);
            // InitializeUi must run before InitializeBindings, because the bindings target the
            // view fields that InitializeUi assigns.
            InitializeUi(view);
            InitializeBindings();
            return view;
        }

        public override void OnStart()
        {
            base.OnStart();
            // OnStart runs every time the fragment starts, so the content is reloaded each time;
            // inline HTML takes precedence over the link.
            if (!string.IsNullOrEmpty(ViewModel.HtmlSource))
            {
                _webView.LoadDataWithBaseURL(null, ViewModel.HtmlSource, "text/html; charset=utf-8", "UTF-8", null);
                // Inline HTML loads without waiting for PageFinished, so IsLoading is cleared at
                // once to show the WebView immediately.
                ViewModel.IsLoading = false;
            }
            else
            {
                // In this case IsLoading stays true until WebViewClient_PageFinished clears it.
                _webView.LoadUrl(ViewModel.Link);
            }
        }

        private void InitializeBindings()
        {
            var set = this.CreateBindingSet<TermsAndConditionsDetailsView, TermsAndConditionsDetailsViewModel>();
            // The WebView is shown only while IsLoading is false, through the inverting converter,
            // so half-loaded content stays hidden.
            set.Bind(_webView).For(v => v.BindVisible()).To(vm => vm.IsLoading).WithConversion<InvertBoolConverter>();
            set.Bind(_readAndUnderstoodButton).For(v => v.BindVisible()).To(vm => vm.IsButtonVisible);
            set.Bind(_bottomGradient).For(v => v.BindVisible()).To(vm => vm.IsButtonVisible);
            set.Apply();
        }

        public override void OnDestroyView()
        {
            // Removing the delegates means the client and WebView stop referencing this fragment
            // once its view is gone.
            if (_webViewClient != null)
            {
                _webViewClient.PageFinished -= WebViewClient_PageFinished;
            }

            if (_webView != null)
            {
                _webView.ScrollChange -= TermsAndConditionsDetails_ScrollChange;
            }
            if (_webViewClient != null)
            {
                _webViewClient.MailIntentActivated -= WebViewClient_MailIntentActivated;
            }

            base.OnDestroyView();
        }

        public MvxBasePresentationAttribute PresentationAttribute(MvxViewModelRequest request)
        {
            // The request is ignored; this view is always pushed onto the back stack in the
            // settings fragment container of the SettingsActivityHostViewModel activity.
            return new MvxFragmentPresentationAttribute
            {
                AddToBackStack = true,
                FragmentContentId = Resource.Id.settingsFragmentContainer,
                ActivityHostViewModelType = typeof(SettingsActivityHostViewModel)
            };
        }

        private void InitializeUi(View view)
        {
            _webView = view.FindViewById<WebView>(Resource.Id.wvTermsAndConditionsDetails);
            _readAndUnderstoodButton = view.FindViewById<BigButton>(Resource.Id.btnReadAndUnderstood);
            _bottomGradient = view.FindViewById<View>(Resource.Id.bottom_gradient);
            _readAndUnderstoodButton.SetTestIdentifier("ProfileTab_CreateTab_ReadUnderstoodID");

            _webViewClient = new WebViewClientEx();
            _webViewClient.PageFinished += WebViewClient_PageFinished;
            _webViewClient.MailIntentActivated += WebViewClient_MailIntentActivated;

            _webView.ScrollChange += TermsAndConditionsDetails_ScrollChange;
            _webView.SetWebViewClient(_webViewClient);
            // JavaScript is enabled for whatever page or HTML gets loaded.
            _webView.Settings.JavaScriptEnabled = true;

            // Only the Tc page gets the title font, the text and the initial disabled state. On
            // other pages the button keeps its layout defaults, although the scroll handler still
            // calls EnableButton.
            if (ViewModel.Page == TermsAndConditionsDetailsParameterPage.Tc)
            {
                _readAndUnderstoodButton.Typeface = TypefaceHelper.TitleFont(Activity.Assets);
                _readAndUnderstoodButton.Text = StringsResources.TermsAndConditionsDetailsView_ReadAndUnderstood;
                EnableButton(_readAndUnderstoodButton, false);
            }
        }

        private void WebViewClient_MailIntentActivated(object sender, Intent intent)
        {
            if (intent != null)
            {
                // The intent is the email chooser built by WebViewClientEx; a null intent is
                // ignored.
                StartActivity(intent);
            }
        }

        public override bool OnBackButtonPressed()
        {
            // The WebView steps back one page when it has history, but the base handler is still
            // called afterwards in the same press.
            if (_webView.CanGoBack())
            {
                _webView.GoBack();
            }

            return base.OnBackButtonPressed();
        }

        /// <summary>
        /// ContentHeight is scaled by display density to match the pixel units of ScrollY and
        /// Height, with 20 px of slack. For example, ContentHeight 2000 at density 2.5 gives 5000;
        /// with Height 1200 the threshold is 3780, so ScrollY 3780 or more enables the button.
        /// Nothing happens while loading or after the first hit.
        /// </summary>
        private void TermsAndConditionsDetails_ScrollChange(object sender, View.ScrollChangeEventArgs e)
        {
            // Match on type &&
            // Validate if app already has not be reached the end processing.
            if (!(sender is WebView webView) || ViewModel.IsLoading || _reachedBottom || e.ScrollY < (int)Math.Floor(webView.ContentHeight * Resources.DisplayMetrics.Density) - webView.Height - 20)
                return;

            _reachedBottom = true;
            EnableButton(_readAndUnderstoodButton, true);
        }

        /// <summary>
        /// The enabled state and the background colour change together: orange when enabled, the
        /// secondary button colour when disabled.
        /// </summary>
        private static void EnableButton(BigButton button, bool enable)
        {
            button.Enabled = enable;
            button.BackgroundColor = enable ? Constants.Colors.SyvaTroOrange.SystemColorToAndroidColor() : Constants.Colors.SecondaryButtonBackgroundColor.SystemColorToAndroidColor();
        }

        private void WebViewClient_PageFinished(object sender, EventArgs e)
        {
            ViewModel.IsLoading = false;
        }

        private class WebViewClientEx : WebViewClient
        {
            public event EventHandler PageFinished;
            public event EventHandler<Intent> MailIntentActivated;

            public override void OnPageFinished(WebView view, string url)
            {
                // The WebView is passed as the sender.
                PageFinished?.Invoke(view, new EventArgs());
            }

            /// <summary>
            /// Both overloads route through LaunchUrlResouce and return true, so the WebView never
            /// navigates by itself and the helper decides what happens.
            /// </summary>
            [Obsolete]
            public override bool ShouldOverrideUrlLoading(WebView view, string url)
            {
                LaunchUrlResouce(url, view);
                return true;
            }

            public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
            {
                // A null request is still consumed and nothing is loaded.
                if (request != null)
                {
                    String url = request.Url.ToString();
                    LaunchUrlResouce(url, view);
                }

                return true;
            }

            /// <summary>
            /// Empty URLs and a null view are ignored.
            /// </summary>
            private void LaunchUrlResouce(string url, WebView view)
            {
                if (string.IsNullOrEmpty(url) || view == null)
                    return;

                // The ordinal, case-sensitive check means a link such as "MAILTO:" is loaded in
                // the WebView instead.
                if (url.StartsWith("mailto:", StringComparison.Ordinal))
                {
                    var mailTo = MailTo.Parse(url);
                    var intent = new Intent(Intent.ActionSendto);
                    // The data is a bare mailto: URI so that only email handlers match SENDTO. The
                    // recipient, body and subject parsed from the link travel as extras.
                    intent.SetData(Android.Net.Uri.Parse("mailto:"));
                    intent.PutExtra(Intent.ExtraEmail, new string[] { mailTo.To });
                    intent.PutExtra(Intent.ExtraText, mailTo.Body);
                    intent.PutExtra(Intent.ExtraSubject, mailTo.Subject);
                    // The chooser is handed to subscribers through the event; this client never
                    // starts activities itself.
                    MailIntentActivated?.Invoke(this, Intent.CreateChooser(intent, StringsResources.SendEmailTitleText));
                }
                else
                {
                    // Every non-mail link replaces the current page in this same WebView.
                    view.LoadUrl(url);
                }
            }
        }
    }
}
