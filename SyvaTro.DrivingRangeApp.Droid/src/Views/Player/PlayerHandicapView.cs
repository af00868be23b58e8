/*
 * Shows a web page at the view model's Link in a WebView, reloading it on every resume and
 * stopping any load on stop. A custom client catches in-page navigations to the operator's https
 * domains. It reloads them itself with a bearer Authorization header built from the view model's
 * Token. Navigations anywhere else get the default WebViewClient handling.
 */
using Android.Webkit;
using MvvmCross;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Player;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Android.Content;
using Android.Runtime;
using Android.Views;
using SyvaTro.AppCore;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Player
{
    [MvxFragmentPresentation(AddToBackStack = true, FragmentContentId = Resource.Id.layoutContent, ActivityHostViewModelType = typeof(SettingsActivityHostViewModel))]
    public class PlayerHandicapView : BaseFragment<PlayerMyHandicapViewModel>
    {
        private WebView _webView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.PlayerHandicapView, container, false);
            InitializeUi(view);
            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // This runs on every resume, not only the first, so returning to the fragment loads
            // the link again.
            _webView?.LoadUrl(ViewModel?.Link);
        }

        public override void OnStop()
        {
            base.OnStop();
            _webView?.StopLoading();
        }

        private void InitializeUi(View view)
        {
            _webView = view?.FindViewById<WebView>(Resource.Id.playerHandicapWebView);
            // The lambda reads ViewModel.Token each time a navigation is caught, so the header
            // uses the current token, not the one present when the client was built.
            var webViewClient = new AuthenticatingWebViewClient(() => ViewModel?.Token);
            _webView?.SetWebViewClient(webViewClient);
            if (_webView == null)
            {
                return;
            }
            // JavaScript and DOM storage are switched on only when Settings is available.
            if (_webView.Settings != null)
            {
                _webView.Settings.JavaScriptEnabled = true;
                _webView.Settings.DomStorageEnabled = true;
            }
        }

        #region Internal auxiliary types

        private class AuthenticatingWebViewClient : WebViewClient
        {
            private readonly Func<string> _getTokenFunc;

            public AuthenticatingWebViewClient(Func<string> getTokenFunc)
            {
                _getTokenFunc = getTokenFunc;
            }

            /// <summary>
            /// Returning true stops the WebView from loading the URL itself, because LoadUrl below
            /// has already started the load with the header. A null token gives the header value
            /// "Bearer " with nothing after it.
            /// </summary>
            public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
            {
                if (!IsOperatorHost(request?.Url))
                {
                    return base.ShouldOverrideUrlLoading(view, request);
                }
                var token = _getTokenFunc?.Invoke();
                view?.LoadUrl(request?.Url?.ToString(), new Dictionary<string, string> { { "Authorization", $"Bearer {token}" } });
                return true;
            }

            private static bool IsOperatorHost(Android.Net.Uri url)
            {
                // Only the operator's own domains, syvatro.com and syvatro.dk, get the token, and
                // only over https.
                var labels = url?.Host?.ToLowerInvariant().TrimEnd('.').Split('.');
                return url?.Scheme?.ToLowerInvariant() == "https" && labels != null && labels.Length >= 2 && labels[labels.Length - 2] == "syvatro"
                    && (labels[labels.Length - 1] == "com" || labels[labels.Length - 1] == "dk");
            }
        }

        #endregion
    }
}
