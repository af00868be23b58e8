/*
 * Turns a login's JWT into a JwtSecurityToken so its claims can be read. The token is either
 * fetched asynchronously or taken from the one the login already holds, and scope values can be
 * extracted from a raw token string.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Authentication;

namespace SyvaTro.Api.Range.Extensions
{
    public static class LoginExtensions
    {
        public static async Task<JwtSecurityToken> GetTokenPayloadAsync(this ILogin login)
        {
            // CancellationToken.None means this fetch cannot be cancelled.
            var jwtToken = await login.GetToken(System.Threading.CancellationToken.None);
            return ParseToken(jwtToken);
        }

        public static JwtSecurityToken GetTokenPayload(this ILogin login)
        {
            return ParseToken(login.Token);
        }

        public static JwtSecurityToken ParseToken(string token)
        {
            // The constructor only decodes the compact token, with no signature or lifetime check,
            // and a malformed string throws.
            var payload = new JwtSecurityToken(token);
            return payload;
        }

        /// <summary>
        /// Returns the scope claim values from the token; an unparsable token
        /// gives an empty sequence instead of an exception.
        /// </summary>
        public static IEnumerable<string> GetScopes(string token)
        {
            try
            {
                var payload = new JwtSecurityToken(token);
                // Both scope and scp claims count, and each is split on spaces, so "read write"
                // gives read and write. ToList runs inside the try, so enumeration errors are
                // caught there too.
                return payload?.Claims?
                    .Where(c => c.Type == "scope" || c.Type == "scp")
                    .SelectMany(c => c.Value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                    .ToList();

            }
            catch (Exception) { }
            return Enumerable.Empty<string>();
        }
    }
}
