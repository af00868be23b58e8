/*
 * Abstract base for logins. Subclasses implement GetToken and record the token, refresh token,
 * refreshability and expiry through the protected setters, then call RaiseLoginChanged to notify
 * LoginChanged subscribers. Invalidate does nothing unless overridden.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace SyvaTro.Api.Range.Abstractions.Authentication
{
	public abstract class Login : ILogin
	{
		protected Login()
		{
		}
		
		public abstract Task<string> GetToken(CancellationToken cancellationToken);

        public string Token { get; protected set; }
        public string RefreshToken { get; protected set; }
        public bool IsRefreshable { get; protected set; }
        public DateTimeOffset TokenExpiration { get; protected set; }

        public string BaseUrl { get; set; } = "https://login.syvatrorange.com";
        public event EventHandler LoginChanged;
		
		public virtual void Invalidate()
		{
		}

		/// <summary>
		/// Keeps only the scheme, host and port of baseUrl and replaces any path, query or fragment
		/// with path. A default port drops out of the result, and a relative or malformed baseUrl
		/// makes the Uri constructor throw.
		/// </summary>
		public static string BuildUrl(string baseUrl, string path)
		{
			var uri = new System.Uri(baseUrl);
			var uriBuilder = new System.UriBuilder
			{
				Scheme = uri.Scheme,
				Host = uri.Host,
				Port = uri.Port,
				Path = path
			};
			var result = uriBuilder.Uri.AbsoluteUri;
			return result;
		}

		protected void RaiseLoginChanged()
		{
			LoginChanged?.Invoke(this, EventArgs.Empty);
		}

    }
}
