/*
 * Represents one tappable facility contact entry, such as an address, email, phone, shop phone or
 * website, built from a SiteContactMethod by the static Create factory. Create maps the raw type
 * string to a kind, picks a title and a UI test identifier, and fills the bindable properties.
 * ClickCommand, runnable only while Enabled is true, dispatches on Kind to the platform helper
 * service to open a map, start an email, place a call or show an in-app web page. When that call
 * reports failure, it shows an alert containing the value. Services are resolved lazily from the
 * MvvmCross IoC container on first use.
 */
#nullable enable

using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Models.Facility
{
    public class FacilityContactInfoModel : MvxNotifyPropertyChanged
    {
        private IPlatformHelperService? _platformHelperService;

        /// <summary>
        /// Each service property resolves from the IoC container on first access and caches the
        /// result, so building models through Create performs no container lookups.
        /// </summary>
        private IPlatformHelperService PlatformHelperService => _platformHelperService ??= Mvx.IoCProvider.Resolve<IPlatformHelperService>();
        private IUserInteraction? _userInteraction;
        private IUserInteraction UserInteraction => _userInteraction ??= Mvx.IoCProvider.Resolve<IUserInteraction>();
        private ILogger<FacilityContactInfoModel>? _logger;
        private ILogger<FacilityContactInfoModel> Logger => _logger ??= Mvx.IoCProvider.Resolve<ILogger<FacilityContactInfoModel>>();

        private FacilityContactMethodKind _kind;

        private string? _value;

        private string? _testIdentifier;

        private bool _enabled;

        private string? _title;

        /// <summary>
        /// Name of the current site.
        /// Used for sharing the site GPS-address with the native phone map application.
        /// </summary>
        private string? _siteName;

        /// <summary>
        /// Matches every character that is not a digit; ClearPhoneNumber uses it to strip spaces,
        /// dashes, brackets and the plus sign.
        /// </summary>
        private readonly System.Text.RegularExpressions.Regex _clearPhoneRegex =
            new System.Text.RegularExpressions.Regex("[^0-9]",
                System.Text.RegularExpressions.RegexOptions.Compiled | 
                System.Text.RegularExpressions.RegexOptions.CultureInvariant | 
                System.Text.RegularExpressions.RegexOptions.IgnoreCase);

        public FacilityContactInfoModel()
        {
            // The command can execute only while Enabled is true.
            ClickCommand = new MvxAsyncCommand(DoClickCommand, () => Enabled);
        }

        public FacilityContactMethodKind Kind
        {
            get => _kind;
            set => SetProperty(ref _kind, value);
        }

        public string? Value
        {
            get => _value;
            set => SetProperty(ref _value, value);
        }

        public string? TestIdentifier
        {
            get => _testIdentifier;
            set => SetProperty(ref _testIdentifier, value);
        }

        public bool Enabled
        {
            get => _enabled;
            set => SetProperty(ref _enabled, value);
        }

        public string? Title
        {
            // Null or whitespace titles read back as an empty string; otherwise the text is
            // upper-cased using the current culture. The setter bypasses SetProperty, so it raises
            // no change notification.
            get => string.IsNullOrWhiteSpace(_title) ? string.Empty : _title!.ToUpper();
            set => _title = value;
        }

        public string SiteName
        {
            // Null or empty names read back as an empty string, so OpenMap receives an empty
            // string instead of null.
            get => string.IsNullOrEmpty(_siteName) ? string.Empty : _siteName!;
            set => SetProperty(ref _siteName, value);
        }

        /// <summary>
        /// Keeps only digits and restores a plus sign only when it was the first character. For
        /// example, "+1 (23) 45-6" becomes "+123456", and "12-34" becomes "1234".
        /// </summary>
        private string ClearPhoneNumber(string phoneNumber)
        {
            string clearNumber = _clearPhoneRegex.Replace(phoneNumber, string.Empty);

            if (phoneNumber.StartsWith("+", StringComparison.Ordinal))
            {
                clearNumber = "+" + clearNumber;
            }

            return clearNumber;
        }

        public IMvxAsyncCommand ClickCommand { get; }

        private async Task DoClickCommand()
        {
            // Starts as false so that the default branch for an Unknown kind also ends in the
            // failure alert.
            bool methodExecutionStatus = false;

            switch (Kind)
            {
                case FacilityContactMethodKind.Address:
                    methodExecutionStatus = await PlatformHelperService.OpenMap(Value!, SiteName);
                    break;
                case FacilityContactMethodKind.Email:
                    methodExecutionStatus = await PlatformHelperService.SendMail(Value!);
                    break;
                case FacilityContactMethodKind.PhoneNumber:
                case FacilityContactMethodKind.ShopPhoneNumber:
                    {
                        // Both phone kinds dial the digits-only form produced by ClearPhoneNumber.
                        string phoneValue = ClearPhoneNumber(Value!);
                        methodExecutionStatus = await PlatformHelperService.Call(phoneValue);
                        break;
                    }
                case FacilityContactMethodKind.Website:
                    methodExecutionStatus = await PlatformHelperService.ShowWebPageInApp(Value!);
                    break;

                default:
                    // Unknown or unmapped kinds only log here, and the alert below still fires
                    // because the status stays false.
                    Logger.LogError("Undefined FacilityContactMethodKind = " + Kind + ", Title = " + Title + ", Value = " + Value);
                    break;
            }

            // Any false result shows an alert that passes Value as the message, no callback, Title
            // (or an empty string) and the localized OK text.
            if (!methodExecutionStatus)
            {
                UserInteraction.Alert(Value, null, Title ?? "", Strings.OK);
            }
        }

        /// <summary>
        /// For example, Type "phone_number" with no DisplayName gives Kind PhoneNumber, the
        /// localized phone button text as the title, and the test id
        /// "FacilityTab_PhoneNumberButtonID". contactMethod must be non-null; a null siteName is
        /// stored as null and reads back as empty.
        /// </summary>
        public static FacilityContactInfoModel Create(SiteContactMethod contactMethod, string? siteName, bool isEnabled)
        {
            var methodKind = GetMethodKind(contactMethod.Type);
            var title = GetFriendlyName(methodKind, contactMethod.DisplayName);
            var testIdentifier = GetTestIdentifier(methodKind);

            return new FacilityContactInfoModel
            {
                Title = title,
                Value = contactMethod.Value,
                Enabled = isEnabled,
                Kind = methodKind,
                SiteName = siteName!,
                TestIdentifier = testIdentifier
            };
        }

        private static FacilityContactMethodKind GetMethodKind(string? contactMethodType)
        {
            // Matches the raw type string exactly and case-sensitively, so null, "Phone_Number" or
            // any other value maps to Unknown.
            switch (contactMethodType)
            {
                case "address":
                    return FacilityContactMethodKind.Address;
                case "email":
                    return FacilityContactMethodKind.Email;
                case "phone_number":
                    return FacilityContactMethodKind.PhoneNumber;
                case "shop_phone_number":
                    return FacilityContactMethodKind.ShopPhoneNumber;
                case "website":
                    return FacilityContactMethodKind.Website;

                default:
                    return FacilityContactMethodKind.Unknown;
            }
        }

        private static string GetFriendlyName(FacilityContactMethodKind kind, string? displayName = null)
        {
            // A non-blank display name from the site takes precedence over the localized default
            // for the kind.
            if (!string.IsNullOrWhiteSpace(displayName))
            {
                return displayName!;
            }

            switch (kind)
            {
                case FacilityContactMethodKind.Address:
                    return Strings.FacilityContactAddressButtonText;
                case FacilityContactMethodKind.Email:
                    return Strings.Email;
                case FacilityContactMethodKind.PhoneNumber:
                    return Strings.FacilityContactPhoneButtonText;
                case FacilityContactMethodKind.ShopPhoneNumber:
                    return Strings.FacilityContactProShopButtonText;
                case FacilityContactMethodKind.Website:
                    return Strings.FacilityWebsiteButtonText;

                // Unknown yields an empty title, which the Title getter also returns as empty.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Returns a fixed identifier per kind for UI tests; Unknown gets an empty string.
        /// </summary>
        private static string GetTestIdentifier(FacilityContactMethodKind kind)
        {
            switch (kind)
            {
                case FacilityContactMethodKind.Address:
                    return "FacilityTab_AddressButtonID";
                case FacilityContactMethodKind.Email:
                    return "FacilityTab_EmailButtonID";
                case FacilityContactMethodKind.PhoneNumber:
                    return "FacilityTab_PhoneNumberButtonID";
                case FacilityContactMethodKind.ShopPhoneNumber:
                    return "FacilityTab_ShopPhoneNumberButtonID";
                case FacilityContactMethodKind.Website:
                    return "FacilityTab_WebsiteButtonID";
                default:
                    return string.Empty;
            }
        }
    }
}
