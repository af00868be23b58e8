using SyvaTro.Api.Range;

namespace SyvaTro.DrivingRangeApp.Services
{
    /// <summary>
    /// Builds the payload shown as a QR code for a PIN.
    /// </summary>
    public interface IQrCodeProvider
    {
        /// <summary>
        /// Gets the QR code payload matching the provided pin.
        /// </summary>
        /// <param name="pin">The associated PIN</param>
        string GetQrCodePayload(string pin);
    }
}
