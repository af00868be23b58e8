/*
 * Returns the token given to the constructor as is, with no expiry check, refresh or network call.
 */
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Authentication;

namespace SyvaTro.Api.Range.Authentication
{
    public class TokenOnlyLogin : Login
    {
        public TokenOnlyLogin(string token)
        {
            Token = token;
        }

        public override Task<string> GetToken(CancellationToken cancellationToken)
        {
            return Task.FromResult(Token);
        }
    }
}
