/*
 * Builds the open-source acknowledgement list for one screen. The constructor fills Libraries with
 * one item per package, then adds a platform-specific set chosen by whether the platform helper
 * reports Android, and finally sorts the whole list by name. Each item holds display strings plus
 * two commands that hand its project or license address to the platform helper's OpenUrl. The list
 * is complete before the constructor returns, and nothing here changes it afterwards.
 */
using System;
using System.Collections.Generic;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.ViewModels.Player
{
    /// <summary>
    /// One row of the list. Its properties are plain auto-properties filled by object initializers,
    /// and it raises no change notifications.
    /// </summary>
    public class OssLibraryItemViewModel
    {
        public string Name { get; set; }
        public string Copyright { get; set; }
        public string Url { get; set; }
        public string LicenseName { get; set; }
        public string LicenseUrl { get; set; }

        public MvvmCross.Commands.MvxCommand GoToLibraryCommand { get; }
        public MvvmCross.Commands.MvxCommand GoToLicenseCommand { get; }

        /// <summary>
        /// These captions are expression-bodied, so each read goes back to the resource strings
        /// rather than using a value taken at construction.
        /// </summary>
        public string ShowLicenseText => DrivingRangeApp.Resources.Strings.ShowLicense;
        public string ShowProjectText => DrivingRangeApp.Resources.Strings.ShowProject;

        /// <summary>
        /// The commands are created before the object initializer sets Url and LicenseUrl. This
        /// works because each lambda reads the property when the command executes, not when it is
        /// built. An item whose address is still null at that moment passes null to OpenUrl.
        /// </summary>
        public OssLibraryItemViewModel(IPlatformHelperService platformHelperService)
        {
            GoToLibraryCommand = new MvvmCross.Commands.MvxCommand(() =>
            {
                platformHelperService.OpenUrl(Url);
            });
            GoToLicenseCommand = new MvvmCross.Commands.MvxCommand(() =>
            {
                platformHelperService.OpenUrl(LicenseUrl);
            });
        }
    }
    /// <summary>
    /// Screen view model that lists the acknowledged packages, with a close command and an
    /// uppercase title.
    /// </summary>
    public class OssLibrariesViewModel : BaseViewModel
    {
        public MvvmCross.Commands.IMvxAsyncCommand CloseCommand { get; }

        /// <summary>
        /// Initialized inline, so the list already exists when the constructor body calls
        /// CreateOssList to fill it.
        /// </summary>
        public List<OssLibraryItemViewModel> Libraries { get; } = new List<OssLibraryItemViewModel>();

        public OssLibrariesViewModel(IQuavitoEventService eventService, IMvxNavigationService navigationService, IPlatformHelperService platformHelperService) : base(eventService, navigationService)
        {
            // Filling and sorting happen inside the constructor, so every item is in place before
            // the view model can be bound.
            CreateOssList(platformHelperService);
            // Hands this view model to the navigation service as the screen to dismiss.
            CloseCommand = new MvvmCross.Commands.MvxAsyncCommand(() => NavigationService.Close(this));

            // ToUpperInvariant uses culture-independent casing, so the title comes out the same on
            // any device culture. Culture-aware casing, by contrast, would map 'i' to a dotted
            // capital under Turkish.
            ViewTitle = Strings.OpenSourceLibraries.ToUpperInvariant();
        }

        /// <summary>
        /// Entries are added in no meaningful order, platform-only ones are appended, and then
        /// everything is sorted with an ordinal comparison. As long as names differ, the order of
        /// the Add calls has no effect on what the user sees, so new entries can go anywhere.
        /// </summary>
        private void CreateOssList(IPlatformHelperService platformHelperService)
        {
            // Every entry shares the one platform helper passed in, and only the text fields
            // differ. After the ordinal sort, this name still precedes dnAnalytics because 'D'
            // (68) is lower than 'd' (100).
            Libraries.Add(new OssLibraryItemViewModel(platformHelperService)
            {
                Name = "DnsClient",
                Copyright = "Copyright (c) 2017 by Martin Holm",
                Url = "http://dnsclient.example/",
                LicenseName = "Apache-2.0",
                LicenseUrl = "https://raw.githubusercontent.com/mholm/DnsClient.NET/dev/LICENSE",
            });
            // The lowercase first letter puts this entry after every name that starts with an
            // uppercase letter. It lands even after ZXing.Net.Mobile, since 'd' (100) is greater
            // than 'Z' (90).
            Libraries.Add(new OssLibraryItemViewModel(platformHelperService)
            {
                Name = "dnAnalytics",
                Copyright = "Copyright (c) 2002-2020 Math.NET",
                Url = "https://archive.codeplex.com/?p=dnAnalytics",
                LicenseName = "MIT",
                LicenseUrl = "https://raw.githubusercontent.com/mathnet/mathnet-numerics/master/LICENSE.md",
            });
            Libraries.Add(new OssLibraryItemViewModel(platformHelperService)
            {
                Name = "IdentityModel.OidcClient",
                Copyright = "Copyright (c) Peter Lund & Karl Weber",
                Url = "https://github.com/IdentityModel/IdentityModel.OidcClient",
                LicenseName = "Apache-2.0",
                LicenseUrl = "https://raw.githubusercontent.com/IdentityModel/IdentityModel.OidcClient/main/LICENSE",
            });
            // Microsoft.AppCenter sorts before Microsoft.Extensions.Logging because the names
            // first differ at 'A' versus 'E'.
            Libraries.Add(new OssLibraryItemViewModel(platformHelperService)
            {
                Name = "Microsoft.AppCenter",
                Copyright = "Copyright (c) Microsoft Corporation",
                Url = "https://azure.microsoft.com/en-us/services/app-center/",
                LicenseName = "MIT",
                LicenseUrl = "https://raw.githubusercontent.com/microsoft/appcenter/master/LICENSE-CODE",
            });
            // A name that is a prefix of another sorts first, so MvvmCross precedes its plugins.
            // The Android-only MvvmCross.DroidX.RecyclerView lands between it and
            // MvvmCross.Plugin.Color, since 'D' is below 'P'.
            Libraries.Add(new OssLibraryItemViewModel(platformHelperService)
            {
                Name = "MvvmCross",
                Copyright = "Copyright (c) .NET Foundation and Contributors",
                Url = "https://github.com/MvvmCross/MvvmCross",
                LicenseName = "MS-PL",
                LicenseUrl = "https://raw.githubusercontent.com/MvvmCross/MvvmCross/develop/LICENSE",
            });
            // The plugin entries reuse the main MvvmCross project and license addresses, so both
            // buttons of these rows pass the same addresses as the MvvmCross row.
            Libraries.Add(new OssLibraryItemViewModel(platformHelperService)
            {
                Name = "MvvmCross.Plugin.Color",
                Copyright = "Copyright (c) .NET Foundation and Contributors",
                Url = "https://github.com/MvvmCross/MvvmCross",
                LicenseName = "MS-PL",
                LicenseUrl = "https://raw.githubusercontent.com/MvvmCross/MvvmCross/develop/LICENSE",
            });
            Libraries.Add(new OssLibraryItemViewModel(platformHelperService)
            {
                Name = "MvvmCross.Plugin.Visibility",
                Copyright = "Copyright (c) .NET Foundation and Contributors",
                Url = "https://github.com/MvvmCross/MvvmCross",
                LicenseName = "MS-PL",
                LicenseUrl = "https://raw.githubusercontent.com/MvvmCross/MvvmCross/develop/LICENSE",
            });
            Libraries.Add(new OssLibraryItemViewModel(platformHelperService)
            {
                Name = "Newtonsoft.Json",
                Copyright = "Copyright (c) 2007 Daniel Ford",
                Url = "https://www.newtonsoft.com/json",
                LicenseName = "MIT",
                LicenseUrl = "https://raw.githubusercontent.com/dford/Newtonsoft.Json/master/LICENSE.md",
            });
            // Polly comes after Plugin.Permissions in the sorted list, because the names first
            // differ at 'o' versus 'l' and 'l' is lower.
            Libraries.Add(new OssLibraryItemViewModel(platformHelperService)
            {
                Name = "Polly",
                Copyright = "Copyright (c) 2015-2020, App vNext",
                Url = "https://github.com/App-vNext/Polly",
                LicenseName = "BSD-3-Clause",
                LicenseUrl = "https://raw.githubusercontent.com/App-vNext/Polly/master/LICENSE.txt",
            });
            Libraries.Add(new OssLibraryItemViewModel(platformHelperService)
            {
                Name = "SkiaSharp",
                Copyright = "\nCopyright (c) 2015-2016 Xamarin, Inc.\nCopyright (c) 2017-2018 Microsoft Corporation.",
                Url = "https://github.com/mono/SkiaSharp",
                LicenseName = "MIT",
                LicenseUrl = "https://raw.githubusercontent.com/mono/SkiaSharp/master/LICENSE.md",
            });
            Libraries.Add(new OssLibraryItemViewModel(platformHelperService)
            {
                Name = "SkiaSharp.Views",
                Copyright = "\nCopyright (c) 2015-2016 Xamarin, Inc.\nCopyright (c) 2017-2018 Microsoft Corporation.",
                Url = "https://github.com/mono/SkiaSharp",
                LicenseName = "MIT",
                LicenseUrl = "https://raw.githubusercontent.com/mono/SkiaSharp/master/LICENSE.md",
            });
            // Xam.Animations and Xam.Plugins.Settings sort ahead of every Xamarin name, because at
            // the fourth character '.' (46) is below 'a' (97).
            Libraries.Add(new OssLibraryItemViewModel(platformHelperService)
            {
                Name = "Xam.Animations",
                Copyright = "Copyright (c) 2015 Lucas Marin",
                Url = "https://github.com/lmarin/Xamarin.Animations",
                LicenseName = "MIT",
                LicenseUrl = "https://raw.githubusercontent.com/lmarin/Xamarin.Animations/master/LICENSE",
            });
            Libraries.Add(new OssLibraryItemViewModel(platformHelperService)
            {
                Name = "Xam.Plugins.Settings",
                Copyright = "Copyright (c) 2017 Oliver Grant",
                Url = "https://github.com/ogrant/SettingsPlugin",
                LicenseName = "MIT",
                LicenseUrl = "https://raw.githubusercontent.com/ogrant/SettingsPlugin/master/LICENSE",
            });
            // Serilog and its sinks stay together after sorting because the shortest name is a
            // prefix of the others. On non-Android platforms, SVProgressHUD sorts before them
            // since 'V' (86) is below 'e' (101).
            Libraries.Add(new OssLibraryItemViewModel(platformHelperService)
            {
                Name = "Serilog",
                Copyright = "Copyright (c) 2013-2020 Serilog Contributors",
                Url = "https://serilog.net/",
                LicenseName = "Apache-2.0",
                LicenseUrl = "https://raw.githubusercontent.com/serilog/serilog/dev/LICENSE",
            });
            Libraries.Add(new OssLibraryItemViewModel(platformHelperService)
            {
                Name = "Serilog.Sinks.Async",
                Copyright = "Copyright (c) 2013-2020 Serilog Contributors",
                Url = "https://github.com/serilog/serilog-sinks-async",
                LicenseName = "Apache-2.0",
                LicenseUrl = "https://raw.githubusercontent.com/serilog/serilog-sinks-async/dev/LICENSE",
            });
            Libraries.Add(new OssLibraryItemViewModel(platformHelperService)
            {
                Name = "Serilog.Sinks.File",
                Copyright = "Copyright (c) 2013-2020 Serilog Contributors",
                Url = "https://github.com/serilog/serilog-sinks-file",
                LicenseName = "Apache-2.0",
                LicenseUrl = "https://raw.githubusercontent.com/serilog/serilog-sinks-file/dev/LICENSE",
            });
            Libraries.Add(new OssLibraryItemViewModel(platformHelperService)
            {
                Name = "Serilog.Sinks.Xamarin",
                Copyright = "Copyright (c) 2013-2020 Serilog Contributors",
                Url = "https://github.com/serilog/serilog-sinks-xamarin",
                LicenseName = "Apache-2.0",
                LicenseUrl = "https://raw.githubusercontent.com/serilog/serilog-sinks-xamarin/dev/LICENSE",
            });
            // Among the Xamarin names on Android, Xamarin.Android.Glide comes before the
            // Xamarin.AndroidX packages. After the shared Xamarin.Android prefix, '.' (46) is
            // below 'X' (88).
            Libraries.Add(new OssLibraryItemViewModel(platformHelperService)
            {
                Name = "Xamarin.Essentials",
                Copyright = "Copyright (c) Microsoft Corporation",
                Url = "https://github.com/xamarin/Essentials",
                LicenseName = "MIT",
                LicenseUrl = "https://raw.githubusercontent.com/xamarin/Essentials/develop/LICENSE",
            });
            // Plugin.Permissions follows the Android-only Plugin.CurrentActivity in the sorted
            // list, since 'C' is below 'P'.
            Libraries.Add(new OssLibraryItemViewModel(platformHelperService)
            {
                Name = "Plugin.Permissions",
                Copyright = "Copyright (c) 2016 Oliver Grant",
                Url = "https://github.com/ogrant/PermissionsPlugin",
                LicenseName = "MIT",
                LicenseUrl = "https://raw.githubusercontent.com/ogrant/PermissionsPlugin/master/LICENSE",
            });
            Libraries.Add(new OssLibraryItemViewModel(platformHelperService)
            {
                Name = "Microsoft.Extensions.Logging",
                Copyright = "Copyright (c) Microsoft Corporation",
                Url = "https://github.com/dotnet/runtime",
                LicenseName = "MIT",
                LicenseUrl = "https://raw.githubusercontent.com/dotnet/runtime/master/LICENSE.TXT",
            });
            Libraries.Add(new OssLibraryItemViewModel(platformHelperService)
            {
                Name = "ZXing.Net.Mobile",
                Copyright = "Copyright 2012 The Apache Software Foundation",
                Url = "https://github.com/sbrandt/ZXing.Net.Mobile",
                LicenseName = "Apache-2.0",
                LicenseUrl = "https://github.com/sbrandt/ZXing.Net.Mobile/blob/master/LICENSE.txt",
            });

            // Platform specific
            if (platformHelperService.Platform == Platform.Android)
            {
                // Any platform other than Android takes the else branch, so this block is the only
                // place Android-only entries are added. On Android, AndHUD sorts to the top of the
                // list.
                Libraries.Add(new OssLibraryItemViewModel(platformHelperService)
                {
                    Name = "AndHUD",
                    Copyright = "Copyright (c) sbrandt",
                    Url = "https://github.com/sbrandt-org/AndHUD",
                    LicenseName = "Apache-2.0",
                    LicenseUrl = "https://raw.githubusercontent.com/sbrandt-org/AndHUD/master/LICENSE",
                });
                // The Lottie binding appears on both platforms under different names but shares
                // its project and license addresses with its counterpart in the else branch.
                Libraries.Add(new OssLibraryItemViewModel(platformHelperService)
                {
                    Name = "Com.Airbnb.Android.Lottie",
                    Copyright = "Copyright (c) Henrik Vos",
                    Url = "https://github.com/Baseflow/LottieXamarin",
                    LicenseName = "Apache-2.0",
                    LicenseUrl = "https://raw.githubusercontent.com/Baseflow/LottieXamarin/develop/LICENSE",
                });
                Libraries.Add(new OssLibraryItemViewModel(platformHelperService)
                {
                    Name = "Plugin.CurrentActivity",
                    Copyright = "Copyright (c) .NET Foundation and Contributors",
                    Url = "https://github.com/ogrant/CurrentActivityPlugin",
                    LicenseName = "MIT",
                    LicenseUrl = "https://raw.githubusercontent.com/ogrant/CurrentActivityPlugin/master/LICENSE",
                });
                Libraries.Add(new OssLibraryItemViewModel(platformHelperService)
                {
                    Name = "MvvmCross.DroidX.RecyclerView",
                    Copyright = "Copyright (c) .NET Foundation and Contributors",
                    Url = "https://github.com/MvvmCross/MvvmCross",
                    LicenseName = "MS-PL",
                    LicenseUrl = "https://raw.githubusercontent.com/MvvmCross/MvvmCross/develop/LICENSE",
                });
                Libraries.Add(new OssLibraryItemViewModel(platformHelperService)
                {
                    Name = "Xamarin.Android.Glide",
                    Copyright = "Copyright (c) .NET Foundation Contributors",
                    Url = "https://github.com/xamarin/XamarinComponents/tree/main/Android/Glide",
                    LicenseName = "MIT",
                    LicenseUrl = "https://github.com/xamarin/XamarinComponents/blob/main/Android/Glide/LICENSE.md",
                });


                // Android supporting packages
                var androidPackages = new[]
                {
                    "Xamarin.AndroidX.AppCompat.AppCompatResources",
                    "Xamarin.AndroidX.AppCompat",
                    "Xamarin.AndroidX.CardView",
                    "Xamarin.AndroidX.ConstraintLayout.Solver",
                    "Xamarin.AndroidX.ConstraintLayout",
                    "Xamarin.AndroidX.LifeCycle.Common",
                    "Xamarin.AndroidX.LifeCycle.Process",
                    "Xamarin.AndroidX.MediaRouter"
                };
                foreach (var androidPackage in androidPackages)
                {
                    Libraries.Add(new OssLibraryItemViewModel(platformHelperService)
                    {
                        Name = androidPackage,
                        Copyright = "Copyright (c) .NET Foundation Contributors",
                        Url = "https://github.com/xamarin/AndroidSupportComponents",
                        LicenseName = "MIT",
                        LicenseUrl = "https://raw.githubusercontent.com/xamarin/AndroidSupportComponents/master/LICENSE.md",
                    });
                }
            }
            else
            {
                // Reached on every platform that the helper does not report as Android.
                Libraries.Add(new OssLibraryItemViewModel(platformHelperService)
                {
                    Name = "Com.Airbnb.iOS.Lottie",
                    Copyright = "Copyright (c) Henrik Vos",
                    Url = "https://github.com/Baseflow/LottieXamarin",
                    LicenseName = "Apache-2.0",
                    LicenseUrl = "https://raw.githubusercontent.com/Baseflow/LottieXamarin/develop/LICENSE",
                });
                Libraries.Add(new OssLibraryItemViewModel(platformHelperService)
                {
                    Name = "SVProgressHUD",
                    Copyright = "Copyright (c) 2016 Alan Park",
                    Url = "https://github.com/apark/SVProgressHUD-Xamarin",
                    LicenseName = "MIT",
                    LicenseUrl = "https://raw.githubusercontent.com/apark/SVProgressHUD-Xamarin/master/LICENSE",
                });
                Libraries.Add(new OssLibraryItemViewModel(platformHelperService)
                {
                    Name = "Xamarin.Nuke",
                    Copyright = "Copyright (c) 2020 Paul Rivet",
                    Url = "https://github.com/privet/NukeProxy",
                    LicenseName = "MIT",
                    LicenseUrl = "https://github.com/privet/NukeProxy/blob/master/LICENSE",
                });
            }

            // Sort alphabetically, that looks nice
            Libraries.Sort((x, y) => string.Compare(x.Name, y.Name, StringComparison.Ordinal));
        }
    }
}
