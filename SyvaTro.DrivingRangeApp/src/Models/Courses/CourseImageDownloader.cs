/*
 * Downloads a view's image to a file under one directory and reports once the file is on disk.
 * DownloadImageForView checks its arguments and builds a file path that must stay inside that
 * directory. It deletes an existing copy when asked, and downloads only if no file remains. The
 * download runs the caller-supplied function under a retry policy, and the stream is then copied
 * to the file. Failures are logged and rethrown; API request failures are also sent to the error
 * handling service, along with site, bay and settings details resolved from the MvvmCross
 * container.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Polly;
using Polly.Retry;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.Api.Range.Abstractions.Extensions;
using System.IO.Abstractions;
using MvvmCross;

namespace SyvaTro.DrivingRangeApp.Models.Courses
{
    public class CourseImageDownloader
    {
        private readonly ILogger _logger;
        private readonly IFileSystem _fileSystem;
        /// <summary>
        /// Target directory. It is created on the first save if missing, and an empty value makes
        /// paths resolve against the current directory.
        /// </summary>
        private readonly string _imageDirectoryPath;
        /// <summary>
        /// Fetches an image stream for a view type string; the retry policy hands the type to it
        /// through the Polly context's operation key.
        /// </summary>
        private readonly Func<string, CancellationToken, Task<Stream>> _downloadByType;
        private readonly AsyncRetryPolicy<Stream> _retryPolicy;

        public CourseImageDownloader(ILogger logger, 
            IFileSystem fileSystem, 
            string imageDirectoryPath,
            Func<string, CancellationToken, Task<Stream>> downloadByType)
        {
            _logger = logger;
            _fileSystem = fileSystem;
            _imageDirectoryPath = imageDirectoryPath;
            _downloadByType = downloadByType;

            // Allows up to three retries after the first attempt, on ApiTimeoutException or a null
            // stream, waiting retryAttempt seconds (1, 2, then 3). If every attempt yields null,
            // the null is returned and SaveImageToDisk rejects it; a timeout on the last attempt
            // propagates.
            _retryPolicy = Policy
                .Handle<ApiTimeoutException>()
                .OrResult<Stream>(r => r is null)
                .WaitAndRetryAsync(3,
                    retryAttempt => TimeSpan.FromSeconds(retryAttempt),
                    onRetry: (s, e, c) => { _logger.LogTrace("Retrying DownloadImageForView type: " + c.OperationKey); });
        }

        /// <summary>
        /// Returns true once the file exists, either already there (only when forceUpdate is false)
        /// or freshly written; every failure throws instead of returning false. The argument checks
        /// run before the try block, so their exceptions escape without being logged or tracked.
        /// </summary>
        public async Task<bool> DownloadImageForView(View view, string type, bool forceUpdate = true, CancellationToken token = default)
        {
            ValidateArguments(view, type);
            try
            {
                var filePath = GetImageFilePath(view.Image.FileName);

                DeleteFileIfExists(forceUpdate, filePath);
                // With forceUpdate true the file was just deleted, so this early return only
                // happens for an existing file when forceUpdate is false.
                if (_fileSystem.File.Exists(filePath))
                {
                    return true;
                }

                _logger.LogTrace("DownloadImageForView type: " + type);
                // new Context(type) makes type the operation key, which both the download lambda
                // and the onRetry log read.
                await using var imageStream = await _retryPolicy.ExecuteAsync(
                        (c, ct) => _downloadByType.Invoke(c.OperationKey, ct),
                        new Context(type), token)
                    .ConfigureAwait(false);
                await SaveImageToDisk(type, filePath, imageStream, token).ConfigureAwait(false);
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "DownloadImageForView failed to download the model by type: " + type);

                // Only ApiRequestException failures are reported to error tracking; other
                // exceptions are just logged before the rethrow.
                if (ex is ApiRequestException)
                {
                    TrackDownloadImageException(type, ex);
                }

                throw;
            }
        }

        private void ValidateArguments(View view, string type)
        {
            if (view is null || view.Image?.FileName is null)
            {
                throw new InvalidOperationException("FileName for image not present");
            }

            if (string.IsNullOrWhiteSpace(type))
            {
                throw new ArgumentNullException(nameof(type));
            }
        }

        /// <summary>
        /// Rejects file names that resolve outside the image directory. Example: directory
        /// /data/images with name ../x.png gives the full path /data/x.png, which does not start
        /// with /data/images/, so it throws. The combined path, not the full one, is returned.
        /// </summary>
        private string GetImageFilePath(string fileName)
        {
            var filePath = _fileSystem.Path.Combine(_imageDirectoryPath, fileName);
            var basePath = string.IsNullOrEmpty(_imageDirectoryPath)
                ? _fileSystem.Directory.GetCurrentDirectory()
                : _fileSystem.Path.GetFullPath(_imageDirectoryPath);
            // The base is normalised to exactly one trailing separator so that a sibling such as
            // /data/images2/a.png does not pass the prefix test for /data/images.
            basePath = basePath.TrimEnd(_fileSystem.Path.DirectorySeparatorChar, _fileSystem.Path.AltDirectorySeparatorChar)
                       + _fileSystem.Path.DirectorySeparatorChar;

            var fullPath = _fileSystem.Path.GetFullPath(filePath);
            if (!fullPath.StartsWith(basePath, StringComparison.Ordinal))
            {
                throw new InvalidOperationException("FileName for image is outside the image directory");
            }

            return filePath;
        }

        private void DeleteFileIfExists(bool forceUpdate, string filePath)
        {
            if (!forceUpdate || !_fileSystem.File.Exists(filePath))
            {
                return;
            }

            _fileSystem.File.Delete(filePath);
        }

        private async Task SaveImageToDisk(string type,
            string filePath,
            Stream imageStream,
            CancellationToken token)
        {
            // The directory is created before the null check, so it can exist even when no file
            // gets written.
            if (!_fileSystem.Directory.Exists(_imageDirectoryPath))
            {
                _fileSystem.Directory.CreateDirectory(_imageDirectoryPath);
            }

            _logger.LogTrace("Saving file for type: " + type + " to path: " + filePath);
            if (imageStream is null)
            {
                throw new InvalidOperationException("No image stream returned for type: " + type);
            }

            // File.Create replaces any file at the path, and the copy uses 1024-byte buffers and
            // observes the token.
            await using var fileStream = _fileSystem.File.Create(filePath, 1024,
                FileOptions.RandomAccess);
            await imageStream.CopyToAsync(fileStream, 1024, token).ConfigureAwait(false);
        }

        private void TrackDownloadImageException(string type, Exception exception)
        {
            // Services are resolved from the MvvmCross container on each call. The settings
            // service and its SiteBaseUrl must be present, while site info and bay are optional
            // and add their entries only when found.
            var errorHandling = Mvx.IoCProvider.Resolve<IErrorHandlingService>();
            var siteService = Mvx.IoCProvider.Resolve<ISiteService>();
            var sessionService = Mvx.IoCProvider.Resolve<ISessionService>();
            var settingsService = Mvx.IoCProvider.Resolve<ISettingsService>();

            var analyticsProperties = new Dictionary<string, string>
            {
                { "Site Server Url", settingsService.SiteBaseUrl.ToString() },
                { "Model Type", type }
            };

            if (siteService?.SiteInfo is not null)
            {
                analyticsProperties.Add("Site", siteService.SiteInfo.DisplayName);
            }

            if (sessionService?.Bay is not null)
            {
                analyticsProperties.Add("Bay Id", sessionService.Bay.Id);
                analyticsProperties.Add("Bay Name", sessionService.Bay.Name);
                analyticsProperties.Add("Bay Is Dynamic", sessionService.Bay.IsDynamic.ToString());
            }

            // The original exception is kept as the inner exception, and the type and original
            // message go into the new message.
            errorHandling.TrackHandledException(
                new Exception("DownloadImageForView failed to download the model by type: " + type + " (" + exception.Message + ")", exception),
                analyticsProperties);
        }
    }
}
