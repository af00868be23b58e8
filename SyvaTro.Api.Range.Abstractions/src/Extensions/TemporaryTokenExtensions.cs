/*
 * MergeAccount checks that a login and the temporary access token are present. It then wraps that
 * access token in a MergeAccountRequest and sends it through the token's merge_account link,
 * authorized by the given login.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Account;

namespace SyvaTro.Api.Range.Abstractions.Extensions
{
	public static class TemporaryTokenExtensions
	{
		public static async Task MergeAccount(this TemporaryToken token, ILogin login, CancellationToken cancellationToken, 
			string apiVersion = "1.0")
		{
			// Both checks throw ArgumentException, with the missing item's name as the message,
			// before any request is made.
			if (login == null)
			{
				throw new ArgumentException("login");
			}

			if (token.AccessToken == null)
			{
				throw new ArgumentException("AccessToken");
			}

			var request = new MergeAccountRequest {TempAccessToken = token.AccessToken};

			var mergeLink = token.Links["merge_account"];
			await mergeLink.PerformAsync(login, request, cancellationToken, apiVersion);
		}
	}
}
