/*
 * Builds the QR payload by adding "/api/redirect/pin/{pin}" to the configured cloud base URL; for
 * example, pin 1234 gives "{base}/api/redirect/pin/1234".
 */
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Services
{
    public class QrCodeProvider : IQrCodeProvider
    {
        private readonly ISettingsService _settingsService;

        public QrCodeProvider(ISettingsService settingsService)
        {
            _settingsService = settingsService;
        }

        public string GetQrCodePayload(string pin)
        {
            return $"{_settingsService.CloudAPIBaseUrl}/api/redirect/{$"pin/{pin}"}";
        }
    }
}
