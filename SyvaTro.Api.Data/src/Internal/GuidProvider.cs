/*
 * Replaceable Guid factory. Reassigning NewGuid changes what later calls return.
 */
namespace SyvaTro.Api.Data.Internal
{
    using System;

    internal static class GuidProvider
    {
        public static Func<Guid> NewGuid = Guid.NewGuid;
    }
}
