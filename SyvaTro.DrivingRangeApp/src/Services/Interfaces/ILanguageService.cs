/*
 * Tracks the app language through supported languages, default, device and current cultures, and
 * the selected language. UpdateCurrent switches culture and shows a HUD unless showHud is false;
 * CheckAvailability takes a culture and returns a bool.
 */
using System.Collections.Generic;
using System.Globalization;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.DrivingRangeApp.Repositories;
using SyvaTro.DrivingRangeApp.Repositories.Interfaces;
using Xamarin.Essentials;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    public interface ILanguageService
    {
        List<SupportedLanguage> SupportedLanguages { get; }
        CultureInfo DefaultCulture { get; }
        CultureInfo DeviceLanguage { get;  }
        CultureInfo Current { get;  }
        SupportedLanguage CurrentSelectedLanguage { get; }
        void UpdateCurrent(CultureInfo newCulture, bool showHud = true);
        void OnInit();
        void TrySetDeviceLanguage();
        bool CheckAvailability(CultureInfo cultureInfo);
    }
}
