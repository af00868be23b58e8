/*
 * Bridges an Android WebView running an OIDC sign-in to the rest of the app by turning WebView
 * callbacks into four .NET events. The host subscribes to the events and passes the redirect URL
 * to the constructor. Each page start raises Navigating. A URL that contains the redirect URL
 * raises LoginCompleted instead of being loaded. A specific terms page is handed to the system
 * instead of the WebView. Among load errors, only those whose description contains "DISCONNECTED"
 * raise Error. Other errors are only logged.
 */
using System;
using Android.Graphics;
using Android.Webkit;
using Microsoft.Extensions.Logging;
using MvvmCross;
using SyvaTro.DrivingRangeApp.Models.Events.Profile;
using Xamarin.Essentials;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Classes
{
	public class OidcWebViewClient : WebViewClient
	{
		/// <summary>
		/// Matched by substring, so a callback URL that carries extra query parameters after the
		/// redirect URL still counts as login completion.
		/// </summary>
		private readonly string _redirectUrl;

		public event EventHandler<WebViewEventArgs> PageLoaded;
		public event EventHandler<WebViewEventArgs> LoginCompleted;
		public event EventHandler<WebViewEventArgs> Navigating;
		public event EventHandler<WebViewErrorEventArgs> Error;

		/// <summary>
		/// Resolved from the MvvmCross container on first use and null when no logger is
		/// registered, which is why every log call uses ?.
		/// </summary>
		private readonly Lazy<ILogger<OidcWebViewClient>> _logger = new Lazy<ILogger<OidcWebViewClient>>(() => Mvx.IoCProvider.TryResolve(out ILogger<OidcWebViewClient> logger) ? logger : null);

		public OidcWebViewClient(string redirectUrl)
		{
			_redirectUrl = redirectUrl;
		}

		public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
		{
			var urlString = request?.Url?.ToString();
			// Returning true stops the WebView from loading this page. Launcher opens it outside
			// the app instead.
			if (urlString != null && urlString.Contains("https://vendor.example/footer/policies/terms--conditions"))
			{
				Launcher.OpenAsync(urlString);
				return true;
			}
			_logger.Value?.LogInformation($"OidcWebView navigating to {urlString}");

			return base.ShouldOverrideUrlLoading(view, request);
		}

		public override void OnPageFinished(WebView view, string url)
		{
			base.OnPageFinished(view, url);
			_logger.Value?.LogInformation($"OidcWebView page load finished {url}");

			PageLoaded?.Invoke(view, new WebViewEventArgs(url));
		}

		public override void OnPageStarted(WebView view, string url, Bitmap favicon)
		{
			// Raised before the redirect check, so subscribers see the redirect URL as a
			// navigation too. The base start handling is skipped for it.
			Navigating?.Invoke(this, new WebViewEventArgs(url));
			if (IsLoginCompleted(url))
				return;

			base.OnPageStarted(view, url, favicon);
		}

		public override void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error)
		{
			base.OnReceivedError(view, request, error);

			// An error on the redirect URL still counts as completion, so LoginCompleted can fire
			// both here and from OnPageStarted for the same URL.
			if (IsLoginCompleted(request?.Url?.ToString()))
				return;

			_logger.Value?.LogError($"Failed to receive for {request?.Url} with error: {error?.Description}");

			// Only disconnect errors stop loading and reach subscribers. Any other error ends
			// after the log line.
			if (error?.Description != null && error.Description.Contains("DISCONNECTED"))
			{
				view?.StopLoading();
				Error?.Invoke(this, new WebViewErrorEventArgs(request?.Url?.ToString(), ErrorType.ConnectionError));
			}
		}

		private bool IsLoginCompleted(string url)
		{
			if (url?.Contains(_redirectUrl) == true)
			{
				_logger.Value?.LogInformation($"OidcWebView Login completed!");
				LoginCompleted?.Invoke(this, new WebViewEventArgs(url));
				return true;
			}
			return false;

		}
	}
}
