namespace SyvaTro.Api.Range.Abstractions.Models
{
    /// <summary>
    /// Source of a simulated shot in the obsolete request; no caller sets one.
    /// </summary>
    public enum SimulateShotSource
    {
    }
}
