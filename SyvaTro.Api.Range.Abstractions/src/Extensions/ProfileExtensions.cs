/*
 * Removes a profile's picture by following its remove_profile_picture link with the given login,
 * cancellation token and API version, and sends no request body. When the profile has no such
 * link, the method returns without making any request.
 */
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Models.Account;

namespace SyvaTro.Api.Range.Abstractions.Extensions
{
	public static class ProfileExtensions
	{
		public static async Task RemoveProfilePictureAsync(this Profile profile, ILogin login,
			CancellationToken cancellationToken = default, string apiVersion = null)
		{
			if (!profile.Links.ContainsKey("remove_profile_picture"))
			{
				return;
			}

			var removeLink = profile.Links["remove_profile_picture"];
			await removeLink.PerformAsync(login, null, cancellationToken, apiVersion);
		}
	}
}
