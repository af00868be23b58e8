/*
 * Request body for a pin code: the HostId the pin is for, and a SessionId.
 */
namespace SyvaTro.Api.Range.Abstractions.Models.PinCodes
{
    public class PinCodeRequest
    {
        public string HostId { get; set; }
        public string SessionId { get; set; }
    }
}
