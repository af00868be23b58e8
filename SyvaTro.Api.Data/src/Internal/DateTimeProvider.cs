/*
 * Replaceable clock delegate. Assigning Now changes the time source for internal callers.
 */
namespace SyvaTro.Api.Data.Internal
{
    using System;

    internal static class DateTimeProvider
    {
        public static Func<DateTimeOffset> Now = () => DateTimeOffset.Now;
    }
}
