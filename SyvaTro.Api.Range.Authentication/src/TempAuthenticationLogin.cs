/*
 * Wraps a TemporaryToken supplied at construction and hands back its access token with no network
 * call and no renewal. The write-only setter rejects a null token or a blank AccessToken with
 * NotSupportedException, then stores AccessToken in Token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Models.Account;

namespace SyvaTro.Api.Range.Authentication
{
    public class TempAuthenticationLogin : Login
    {
        private readonly ILogger _logger;

        /// <summary>
        /// Declared with new, so this setter and its checks run only when the property is reached
        /// through a TempAuthenticationLogin reference.
        /// </summary>
        public new TemporaryToken TemporaryToken
        {
            set
            {
                if (value == null)
                {
                    throw new NotSupportedException("The TemporaryToken can not be null.");
                }

                if (string.IsNullOrWhiteSpace(value.AccessToken))
                {
                    throw new NotSupportedException("The TemporaryToken.AccessToken can not be null or empty.");
                }

                _logger.LogTrace($"Token was set - length: {value.AccessToken?.Length}");

                Token = value.AccessToken;
            }
        }

        public TempAuthenticationLogin(ILoggerFactory loggerFactory, TemporaryToken temporaryToken)
        {
            _logger = loggerFactory.CreateLogger<TempAuthenticationLogin>();
            // Runs after _logger is assigned, because the setter logs through _logger.
            TemporaryToken = temporaryToken;
        }

        public override Task<string> GetToken(CancellationToken cancellationToken)
        {
            return Task.FromResult(Token);
        }
    }
}
