/*
 * Contract for a hook that receives an HttpResponseMessage and returns nothing.
 */
using System.Net.Http;

namespace SyvaTro.Api.Range.Abstractions.Extensions
{
    public interface IHttpExtensionsResponseHandler
    {
        void HandleResponse(HttpResponseMessage responseMessage);
    }
}
