/*
 * Adds a nullable numeric Value to IFormattable, so a formatted measure can stand for a missing
 * reading.
 */
using System;

namespace SyvaTro.Api.Measures
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1710:IdentifiersShouldHaveCorrectSuffix",
        Justification = "These are measures, not streams.")]
    public interface IFormattableValue : IFormattable
    {
        double? Value { get; }
    }
}
