/*
 * Shows a web report inside a dialog fragment and lets the user share its link. The page address
 * comes from the view model's ReportLink. It is loaded when the fragment resumes and again
 * whenever ReportLink changes. Each load shows the progress HUD, and the nested WebViewClientEx
 * dismisses it when the page finishes. OnDestroyView removes the handlers added during view
 * creation and drops the WebView reference, so a recreated view sets up its own WebView.
 */
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using MvvmCross;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.ViewModels.Activities;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Activity
{
    [MvxDialogFragmentPresentation]
    [Register("syvatro.drivingrangeapp.droid.views.activity.ActivityReportDetailView")]
    public class ActivityReportDetailView : BaseTabDialogFragment<ActivityReportDetailViewModel>
    {
        private WebView _wvReport;
        private ImageView _imShareIcon;
        private ImageView _ivBack;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.ActivityReportDetailView, container, false);
            InitializeUI(view);
            // This subscription is removed in OnDestroyView; without that, a destroyed view would
            // keep reloading on link changes.
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            return view;
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ViewModel.ReportLink))
            {
                ReloadPage(ViewModel.ReportLink);
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            // Runs on every resume, not only the first, so coming back to the dialog reloads the
            // current ReportLink and shows the HUD again.
            ReloadPage(ViewModel.ReportLink);
        }

        private void InitializeUI(View view)
        {
            view.FindViewById(Resource.Id.top_bar).SetBackgroundColor(Constants.Colors.TabHeaderBackgroundColor.ToAndroidColor());
            var txtTitle = view.FindViewById<TextView>(Resource.Id.txtTitle);
            txtTitle.Typeface = TypefaceHelper.TitleFont(Activity.Assets);
            txtTitle.SetTextColor(Constants.Colors.DarkGrayTextColor.ToAndroidColor());
            // A null Summary leaves the title empty instead of throwing.
            txtTitle.Text = ViewModel.Summary?.ToUpper();
            _imShareIcon = view.FindViewById<ImageView>(Resource.Id.imShareIcon);
            _imShareIcon.Click += OnShareIconClick;
            _ivBack = view.FindViewById<ImageView>(Resource.Id.iv_back);
            _ivBack.Click += OnDialogBackPressed;
        }

        private void OnGoBackClick(object sender, System.EventArgs e)
        {
            Activity?.OnBackPressed();
        }

        private void OnShareIconClick(object sender,System.EventArgs e)
        {
            var shareIntent = new Intent(Intent.ActionSend);
            shareIntent.SetType("text/plain");
            shareIntent.AddFlags(ActivityFlags.NewTask);
            // Shares only the link text, not the page content, through the system send chooser.
            shareIntent.PutExtra(Intent.ExtraText,ViewModel.ReportLink);
            StartActivity(shareIntent);
        }

        private void ReloadPage(string url)
        {
            // The HUD is dismissed only in WebViewClientEx.OnPageFinished, so each Show here
            // relies on a page finishing.
            Mvx.IoCProvider.Resolve<Services.Interfaces.IProgressHudService>().Show(Strings.LoadingView_LoadingText);
            // The WebView is set up lazily once per view; ReloadPage reads View, so it must not run before
            // OnCreateView returns.
            if (_wvReport == null)
            {
                _wvReport = View.FindViewById<WebView>(Resource.Id.wvReport);
                _wvReport.Settings.JavaScriptEnabled = true;
                _wvReport.Settings.DomStorageEnabled = true;

                _wvReport.Settings.LoadWithOverviewMode = true;
                _wvReport.Settings.UseWideViewPort = true;
                _wvReport.Settings.BuiltInZoomControls = true;
                _wvReport.Settings.DisplayZoomControls = false;
               
                // A custom client keeps links opening inside this WebView and is what hides the
                // HUD after each page load.
                _wvReport.SetWebViewClient(new WebViewClientEx());
            }
            _wvReport.LoadUrl(url);
        }

        public override void OnDestroyView()
        {
            if(_imShareIcon != null)
            {
                _imShareIcon.Click -= OnShareIconClick;
            }
            if (_ivBack != null)
            {
                _ivBack.Click -= OnDialogBackPressed;
            }
            if(ViewModel != null)
            {
                ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            }
            // Cleared so that the next ReloadPage after the view is recreated looks up the WebView
            // in the new layout.
            _wvReport = null;
            base.OnDestroyView();
        }
        class WebViewClientEx : WebViewClient
        {
            public override void OnPageFinished(WebView view, string url)
            {
                Mvx.IoCProvider.Resolve<Services.Interfaces.IProgressHudService>().Dismiss();
                base.OnPageFinished(view, url);
            }
        }
    }
}
