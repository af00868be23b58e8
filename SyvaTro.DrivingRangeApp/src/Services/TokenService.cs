/*
 * Reads the scope claims from a JWT string without checking its signature or lifetime, and returns
 * an empty sequence when the token cannot be parsed.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using Microsoft.Extensions.Logging;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Services
{
	public class TokenService : ITokenService
	{
		private readonly ILogger<TokenService> _logger;

		public TokenService(ILogger<TokenService> logger)
		{
			_logger = logger;
		}

		/// <summary>
		/// Returns the values of the token's scope claims.
		/// </summary>
		public IEnumerable<string> GetScopes(string token)
		{
			try
			{
				var jwt = new JwtSecurityToken(token);
				// Accepts both scope and scp claims and splits each on spaces: claims "read write"
				// and "admin" give read, write and admin.
				return jwt?.Claims?.Where(c => c.Type == "scope" || c.Type == "scp")
					.SelectMany(c => c.Value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
			}
			catch (Exception e)
			{
				_logger.LogError(e, $"GetScopes - could not decode claims from token");
			}

			return Enumerable.Empty<string>();
		}
	}
}
