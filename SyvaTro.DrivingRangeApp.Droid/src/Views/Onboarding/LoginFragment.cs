/*
 * Hosts a WebView that acts as the browser for an OIDC login. OnStart passes the fragment to the
 * view model as its Browser and runs the OIDC command, which is expected to call InvokeAsync with
 * a start URL. InvokeAsync subscribes to the web view client's events, loads the URL, and returns
 * a task. That task gets a result when the client reports the callback or an error, and is
 * canceled when the view is destroyed. OnCreateView must run before InvokeAsync, because the web
 * view client is only created there.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using SyvaTro.DrivingRangeApp.Droid.Shared.Classes;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Extensions;
using Xamarin.Essentials;
using IdentityModel.OidcClient.Browser;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Models.Events.Profile;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Onboarding;

[MvxFragmentPresentation(AddToBackStack = true, AddFragment = true)]
public class LoginFragment : BaseFragment<LoginViewModel>, IBrowser
{
    private ImageView? _closeButton;
    private WebView? _webView;
    private OidcWebViewClient _webViewClient;
    private TaskCompletionSource<BrowserResult>? _loginTask;

    /// <summary>
    /// Invokes the login flow using Oidc client
    /// </summary>
    /// <param name="options">The browser options</param>
    /// <param name="cancellationToken">The login cancellation token</param>
    public Task<BrowserResult> InvokeAsync(BrowserOptions options, CancellationToken cancellationToken = default)
    {
        _loginTask = new TaskCompletionSource<BrowserResult>(cancellationToken);
        // Removing the handlers before adding them keeps each one subscribed once when InvokeAsync
        // runs again, since each handler removes itself only on its own event.
        _webViewClient.PageLoaded -= WebViewClientPageLoaded;
        _webViewClient.LoginCompleted -= WebViewClientOnLoginCompleted;
        _webViewClient.Error -= WebViewClientOnError;
        _webViewClient.PageLoaded += WebViewClientPageLoaded;
        _webViewClient.LoginCompleted += WebViewClientOnLoginCompleted;
        _webViewClient.Error += WebViewClientOnError;
        // If the layout had no web view, nothing loads and the task stays pending until
        // OnDestroyView cancels it.
        _webView?.LoadUrl(options.StartUrl);
        return _loginTask.Task;
    }

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle? savedInstanceState)
    {
        base.OnCreateView(inflater, container, savedInstanceState);
        
        // The back press runs the view model's CloseCommand, with the callback tied to this
        // fragment's lifecycle.
        RequireActivity().OnBackPressedDispatcher.AddCallback(this, new OnBackPressedDispatcher(true, () => ViewModel.CloseCommand.Execute()));
        
        // attachToRoot is false because the fragment manager attaches the returned view itself.
        var view = inflater.Inflate(Resource.Layout.login_fragment, container, false) ??
                   throw new InvalidOperationException("View is null, cannot show WebView");
        
        view.Let(it => 
        {
            _closeButton = it.FindViewById<ImageView>(Resource.Id.close_button);
            _webView = it.FindViewById<WebView>(Resource.Id.login_webview);
        });

        // AddWebViewClient needs _webView, so it must follow the lookup above.
        AddWebViewClient();
        InitializeBindings();
        
        return view;
    }

    public override void OnStart()
    {
        base.OnStart();

        // OnStart runs each time the fragment returns to the foreground, and CanExecute decides
        // whether the flow starts again.
        if (ViewModel?.ExecuteOidcCommand?.CanExecute() == true)
        {
            // Browser is assigned before Execute so the command can reach InvokeAsync on this
            // fragment; the HUD stays up until WebViewClientPageLoaded dismisses it.
            ViewModel.Browser = this;
            ViewModel.ProgressHudService.Show(Strings.LoadingView_LoadingText);
            ViewModel.ExecuteOidcCommand.Execute();
        }
    }

    public override void OnDestroyView()
    {
        // Canceling a pending task keeps the awaiting login code from waiting on a web view that
        // no longer exists.
        if (_loginTask?.Task?.IsCompleted == false)
        {
            _loginTask?.SetCanceled();
        }

        _webViewClient.PageLoaded -= WebViewClientPageLoaded;
        _webViewClient.LoginCompleted -= WebViewClientOnLoginCompleted;
        _webViewClient.Error -= WebViewClientOnError;
        
        base.OnDestroyView();
    }

    private void AddWebViewClient()
    {
        if (_webView is null)
        {
            return;
        }

        _webView.SetBackgroundColor(Colors.BackgroundBlack.ToAndroidColor());
        // Cookies and cache are cleared, and caching is turned off below, so each login starts
        // without a stored session.
        CookieManager.Instance?.RemoveAllCookie();
        _webView.ClearCache(true);

        var settings = _webView.Settings;
        if (settings is null)
        {
            return;
        }

        settings.CacheMode = CacheModes.NoCache;
        settings.SetAppCacheEnabled(false);
        settings.JavaScriptEnabled = true;

        // The client is built with the app's custom-scheme redirect URI.
        _webViewClient = new OidcWebViewClient("com.syvatro.rangeapp://oauth");
        _webView.SetWebViewClient(_webViewClient);
    }

    private void InitializeBindings()
    {
        using var bindingSet = this.CreateBindingSet<LoginFragment, LoginViewModel>();
        bindingSet.Bind(_closeButton).For(v => v.BindClick()).To(vm => vm.CloseCommand);
    }

    /// <summary>
    /// Hides the web page and close button and shows the HUD while the flow continues. It then
    /// completes the task with the callback URL as the Response.
    /// </summary>
    private void WebViewClientOnLoginCompleted(object sender, WebViewEventArgs e)
    {
        if (_webView != null)
        {
            _webView.Visibility = ViewStates.Gone;
        }

        if (_closeButton != null)
        {
            _closeButton.Visibility = ViewStates.Gone;
        }

        ViewModel?.ProgressHudService.Show(Strings.LoadingView_LoadingText);
        _webViewClient.LoginCompleted -= WebViewClientOnLoginCompleted;
        _loginTask?.SetResult(new BrowserResult {Response = e.Url});
    }

    private void WebViewClientOnError(object sender, WebViewErrorEventArgs e)
    {
        // Timeout and HttpError map directly; every other error type becomes UnknownError, and the
        // result carries no Response.
        var resultType = e.ErrorType switch
        {
            ErrorType.Timeout => BrowserResultType.Timeout,
            ErrorType.HttpError => BrowserResultType.HttpError,
            _ => BrowserResultType.UnknownError
        };
        
        _webViewClient.Error -= WebViewClientOnError;
        _loginTask?.SetResult(new BrowserResult {ResultType = resultType});
    }

    private void WebViewClientPageLoaded(object sender, WebViewEventArgs e)
    {
        // The URL check is a substring match, so the HUD stays visible through earlier redirects
        // until a URL containing LoginUri loads. The handler then removes itself so later page
        // loads do not dismiss it again.
        if (ViewModel is null || e.Url is null || !e.Url.Contains(ViewModel.LoginUri))
        {
            return;
        }
        
        _webViewClient.PageLoaded -= WebViewClientPageLoaded;
        ViewModel.ProgressHudService.Dismiss();
    }
}
