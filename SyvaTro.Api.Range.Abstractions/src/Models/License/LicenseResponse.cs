namespace SyvaTro.Api.Range.Abstractions.Models.License
{
    /// <summary>
    /// Licenses of a radar; no caller reads its content.
    /// </summary>
    public class LicenseResponse
    {
    }
}
