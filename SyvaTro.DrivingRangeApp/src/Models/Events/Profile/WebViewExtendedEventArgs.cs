/*
 * Event arguments for web views: a base class holding a read-only Url that only its constructor
 * sets, and a subclass that adds a read-only ErrorType passed through its own constructor.
 */
using System;

namespace SyvaTro.DrivingRangeApp.Models.Events.Profile
{
    public class WebViewEventArgs : EventArgs
    {
        public WebViewEventArgs(string url)
        {
            Url = url;

        }
        public string Url { get; }
    }

    /// <summary>
    /// Extended event args for webview error events
    /// </summary>
    public class WebViewErrorEventArgs : WebViewEventArgs
    {
        public WebViewErrorEventArgs(string url, ErrorType errorType) : base(url)
        {
            ErrorType = errorType;
        }

        public ErrorType ErrorType { get; }
    }


}
