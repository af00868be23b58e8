// Stands in for the in-app sign-in page (the web view of the Android LoginFragment, the OIDC client's
// browser): it follows the authorize URL with HttpClient. Where the login server answers with its
// sign-in page, its text (such as an error; not its buttons) is printed, the user name and password are
// asked on the console and posted back to that URL, until the server redirects to the app's callback URL,
// which is the result. An empty user name cancels.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using IdentityModel.OidcClient.Browser;

namespace SyvaTro.DrivingRangeApp.Platforms.Console
{
    public class OidcBrowser : IBrowser
    {
        private readonly PlatformConsole _console;

        public OidcBrowser(PlatformConsole console)
        {
            _console = console;
        }

        public async Task<BrowserResult> InvokeAsync(BrowserOptions options, CancellationToken cancellationToken = default)
        {
            using var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
            try
            {
                var response = await client.GetAsync(options.StartUrl, cancellationToken);
                while (true)
                {
                    if (response.Headers.Location != null)
                    {
                        var target = new Uri(response.RequestMessage.RequestUri, response.Headers.Location).AbsoluteUri;
                        if (target.StartsWith(options.EndUrl, StringComparison.OrdinalIgnoreCase))
                        {
                            return new BrowserResult { ResultType = BrowserResultType.Success, Response = target };
                        }

                        response = await client.GetAsync(target, cancellationToken);
                        continue;
                    }

                    if (!response.IsSuccessStatusCode)
                    {
                        return new BrowserResult { ResultType = BrowserResultType.HttpError, Error = response.StatusCode.ToString() };
                    }

                    var text = WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(await response.Content.ReadAsStringAsync(cancellationToken), "<(button|script|style)[^>]*>.*?</\\1>|<[^>]*>", " ", RegexOptions.Singleline), @"\s+", " ")).Trim();
                    if (text.Length > 0)
                    {
                        _console.Output.WriteLine($"(sign-in page) {text}");
                    }

                    var userName = await _console.AskAsync("(sign-in page) User name (empty cancels):");
                    if (string.IsNullOrEmpty(userName))
                    {
                        return new BrowserResult { ResultType = BrowserResultType.UserCancel };
                    }

                    var password = await _console.AskAsync("(sign-in page) Password:");
                    var form = new FormUrlEncodedContent(new Dictionary<string, string> { ["username"] = userName, ["password"] = password });
                    response = await client.PostAsync(response.RequestMessage.RequestUri, form, cancellationToken);
                }
            }
            catch (HttpRequestException e)
            {
                return new BrowserResult { ResultType = BrowserResultType.HttpError, Error = e.Message };
            }
        }
    }
}
