/*
 * Describes an authentication session with a read-only token, refresh token and expiry, an
 * asynchronous GetToken, Invalidate and a LoginChanged event; only BaseUrl is settable.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace SyvaTro.Api.Range.Abstractions.Authentication
{
    public interface ILogin
    {
        string BaseUrl { get; set; }
        string Token { get; }
        string RefreshToken { get; }
        bool IsRefreshable { get; }
        DateTimeOffset TokenExpiration { get; }

        Task<string> GetToken(CancellationToken cancellationToken);
        void Invalidate();
        event EventHandler LoginChanged;
    }
}
