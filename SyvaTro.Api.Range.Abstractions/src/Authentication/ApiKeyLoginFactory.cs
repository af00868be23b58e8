/*
 * Delegate signature for building an ILogin from an API key and token endpoint.
 */
namespace SyvaTro.Api.Range.Abstractions.Authentication
{
    public static class ApiKeyLoginFactory
    {
        public delegate ILogin Create(string apiKey, string tokenEndpoint);
    }
}
