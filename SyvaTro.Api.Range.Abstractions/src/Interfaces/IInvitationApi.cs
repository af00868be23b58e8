/*
 * Declares the actions on an activity invitation: sending one to a player for an activity, and
 * revoking, accepting or declining an existing one. Implementers are also IApiBase and
 * IDisposable.
 */
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Models.Activity;

namespace SyvaTro.Api.Range.Abstractions.Interfaces
{
    public interface IInvitationApi : IApiBase, System.IDisposable
    {
        Task RevokeAsync(Invitation invitation, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        /// <summary>
        /// Only AcceptAsync takes an optional ILogin, which defaults to null.
        /// </summary>
        Task AcceptAsync(Invitation invitation, ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        Task DeclineAsync(Invitation invitation, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        Task SendInvitationAsync(Activity activity, string playerId, CancellationToken cancellationToken = default, string apiVersion = "1.0");
    }
}
