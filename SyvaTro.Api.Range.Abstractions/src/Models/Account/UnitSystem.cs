namespace SyvaTro.Api.Range.Abstractions.Models.Account
{
    /// <summary>
    /// Units that reports are given in; each has a one-letter code (see GetAbbreviation).
    /// </summary>
    public enum UnitSystem
    {
        Metric,
        European,
        Us,
        Japanese
    }
}
