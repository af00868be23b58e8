/*
 * Declares a delegate type that creates an ILogin from a client id, an existing access token and
 * refresh token, and their expiry time.
 */
using System;

namespace SyvaTro.Api.Range.Abstractions.Authentication
{
    public static class RefreshTokenLoginFactory
    {
        public delegate ILogin Create(
            string clientId,
            string accessToken,
            string refreshToken,
            DateTimeOffset tokenExpiration);
    }
}
