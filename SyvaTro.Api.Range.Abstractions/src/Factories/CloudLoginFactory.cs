/*
 * Declares a delegate type that creates an ICloudLogin from an ILogin and a base URL string.
 */
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Interfaces;

namespace SyvaTro.Api.Range.Abstractions.Factories
{
    public static class CloudLoginFactory
    {
        public delegate ICloudLogin Create(
            ILogin login,
            string baseUrl);
    }
}
