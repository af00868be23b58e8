/*
 * Declares a delegate type that builds an ICloudActivityClient from a login and a base URL.
 */
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Interfaces;

namespace SyvaTro.Api.Range.Abstractions.Factories
{
    public class CloudActivityClientFactory
    {
        public delegate ICloudActivityClient Create(ILogin login, string baseUrl);
    }
}
