/*
 * Revokes, accepts, declines and sends activity invitations by following links named on the
 * Invitation or Activity object passed in. No ApiInfo is involved, so no URL is built in this
 * class.
 */
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Extensions;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models.Activity;

namespace SyvaTro.Api.Range.Apis
{
	internal class InvitationApi : ApiBase, IInvitationApi
	{
		public InvitationApi(ILoginApi loginApi) : base(loginApi) { }
		
		public Task RevokeAsync(Invitation invitation, CancellationToken cancellationToken = default, string apiVersion = "1.0")
		{
			// Revoking follows the invitation's "delete" link and reads nothing back.
			var link = invitation.Links["delete"];
			return link.PerformAsync(LoginApi.Login, cancellationToken: cancellationToken, apiVersion: apiVersion);
		}

		public Task AcceptAsync(Invitation invitation, ILogin? login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0")
		{
			var link = invitation.Links["accept"];
			// Accepting can run under another login when one is passed; otherwise the current
			// LoginApi login is used.
			return link.PerformAsync(login ?? LoginApi.Login, cancellationToken: cancellationToken, apiVersion: apiVersion);
		}

		public Task DeclineAsync(Invitation invitation, CancellationToken cancellationToken = default, string apiVersion = "1.0")
		{
			var link = invitation.Links["decline"];
			return link.PerformAsync(LoginApi.Login, cancellationToken: cancellationToken, apiVersion: apiVersion);
		}

		public Task SendInvitationAsync(Activity activity, string playerId, CancellationToken cancellationToken = default, string apiVersion = "1.0") {
			var link = activity.Links["invite"];
			// The invitee is sent as a body with a single PlayerId property, through the
			// activity's "invite" link.
			return link.PerformAsync(LoginApi.Login, new { PlayerId = playerId}, cancellationToken, apiVersion);
		}
	}
}
