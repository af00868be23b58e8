namespace SyvaTro.Api.Range.Abstractions.Models.Facility
{
    /// <summary>
    /// Advertisement feed of a facility; no caller reads its content.
    /// </summary>
    public class AdvertisementResponse
    {
    }
}
