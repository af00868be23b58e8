/*
 * Decides whether the running app is older than the minimum version the backend requires for its
 * platform. The app version string from the system info service is parsed into a Version, and the
 * backend's minimum for iOS or Android is picked. An update is required only when that minimum is
 * strictly greater than the app version. Failures inside the check are logged and treated as no
 * update needed.
 */
using System;
using Microsoft.Extensions.Logging;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.DrivingRangeApp.Resources;

namespace SyvaTro.DrivingRangeApp.Services
{
    public class VersionService : IVersionService
    {
        private readonly ILogger<VersionService> _logger;
        private readonly ISystemInfoService _systemInfoService;

        public VersionService(ILogger<VersionService> logger, ISystemInfoService systemInfoService)
        {
            _logger = logger;
            _systemInfoService = systemInfoService;
        }

        public bool IsUpdateRequired(SystemVersion backendVersion)
        {
            // A null argument is rejected before the try block, so unlike later failures it
            // reaches the caller.
            if (backendVersion == null)
            {
                throw new ArgumentNullException(nameof(backendVersion));
            }

            try
            {
                var appVersion = _systemInfoService.AppVersion;
                var appVersionParsed = ParseAppVersion(appVersion);
                var backendLatestVersion =  _systemInfoService.Platform switch
                {
                    Platform.IOS => backendVersion.Apps?.Ios?.MinVersion,
                    Platform.Android => backendVersion.Apps?.Android?.MinVersion,
                    _ => throw new InvalidOperationException($"Unknown platform")
                };

                _logger.LogInformation($"App Version is: {appVersion}. Backend latest version is {backendLatestVersion}");

                // If the current platform has no minimum, the method logs an error and falls
                // through to false.
                if (backendLatestVersion != null)
                {
                    // For example, app version "2.5.1" against a minimum of 2.6.0 gives true,
                    // while an equal minimum gives false.
                    return backendLatestVersion > appVersionParsed;
                }
                _logger.LogError($"IsUpdateRequired requested with unknown Platform information.");
            }
            catch (Exception e)
            {
                // Parse errors and the unknown-platform exception end up here and make the method
                // return false.
                _logger.LogError(e, $"{e.Message}");
            }

            return false;
        }

        private static Version ParseAppVersion(string appVersion)
        {
            static int ParseSegment(System.Collections.Generic.IReadOnlyList<string> versionSegment, int index)
            {
                if (!int.TryParse(versionSegment[index], out var result))
                {
                    throw new ArgumentOutOfRangeException(nameof(appVersion), $"Segment {index} is not an integer");
                }
                return result;
            }

            var splitString = appVersion.Split('.');
            if (splitString.Length < 2)
            {
                throw new ArgumentOutOfRangeException(nameof(appVersion), $"AppVersion does not seem to be SemVer");
            }
            var major = ParseSegment(splitString, 0);
            var minor = ParseSegment(splitString, 1);
            var build = ParseSegment(splitString, 2);
            return new Version(major, minor, build);
        }
    }
}
