/*
 * Contract for a hook that receives an outgoing HttpRequestMessage and returns nothing.
 */
using System.Net.Http;

namespace SyvaTro.Api.Range.Abstractions.Extensions
{
    public interface IHttpExtensionsRequestHandler
    {
        void HandleRequest(HttpRequestMessage requestMessage);
    }
}
