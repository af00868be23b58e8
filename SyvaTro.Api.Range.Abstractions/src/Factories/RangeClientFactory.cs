/*
 * Declares a delegate type that creates an IRangeClient from an ILogin and a site URL string.
 */
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Interfaces;

namespace SyvaTro.Api.Range.Abstractions.Factories
{
    public static class RangeClientFactory
    {
        public delegate IRangeClient Create(
            ILogin login,
            string siteUrl);
    }
}
