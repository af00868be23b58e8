/*
 * Declares fetches of the SignalR endpoint and of a token string. Each takes an optional ILogin, a
 * cancellation token and an API version that defaults to "1.0".
 */
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Models.Signalr;

namespace SyvaTro.Api.Range.Abstractions.Interfaces
{
    public interface ISignalRApi
    {
        Task<SignalREndpoint> GetSignalREndpoint(Authentication.ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        Task<string> GetSignalRToken(Authentication.ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0");
    }
}
