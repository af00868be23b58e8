/*
 * Downloads a course's metadata through the supplied download function, caches the raw JSON in a
 * directory named by the cache key, deserializes it into a Course and builds a CourseViews helper
 * that answers view, bay and splash-screen requests. SetCourseMetaData has to succeed before the
 * view, bay and download methods do anything. Until then they return null, false or an already
 * completed task. When preloading is on, the helper's hit-area completion is relayed once through
 * OnHitAreasInitializeDoneEvent. Dispose releases the site-connected subscription that the
 * constructor may create.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Helpers;
using SyvaTro.DrivingRangeApp.Models.Courses;
using SyvaTro.DrivingRangeApp.Models.Events;
using SyvaTro.DrivingRangeApp.Models.Events.Bays;
using SyvaTro.DrivingRangeApp.Models.Events.Camera;
using SyvaTro.DrivingRangeApp.Models.Events.Course;
using SyvaTro.DrivingRangeApp.Models.Events.Site;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Services
{
    public sealed class CourseService : ICourseService, IDisposable
    {
        /// <summary>
        /// Lets callers create an instance from only the per-course arguments. Its parameters match
        /// the last four constructor parameters, and the service dependencies are supplied by
        /// whatever implements the delegate.
        /// </summary>
        public delegate ICourseService Factory(Func<string, CancellationToken, Task<Stream>> downloadByTypeFunc, string cacheKey, bool preloadViews, bool initializeCourseOnSiteConnectedEvent);

        private readonly ILogger<CourseService> _logger;
        private readonly IQuavitoEventService _eventService;
        private readonly IFileSystem _fileSystem;
        private readonly IPlatformHelperService _platformHelper;
        private readonly ISettingsService _settingsService;
        private readonly IErrorHandlingService _errorHandlingService;
        private readonly ISiteService _siteService;
        /// <summary>
        /// When true, each successful metadata read starts view preloading and hooks the hit-area
        /// completion notification.
        /// </summary>
        private readonly bool _preloadViews;
        /// <summary>
        /// Must be non-empty, as ValidateProperties checks. It also names the subdirectory of the
        /// course data directory that holds the cached metadata.
        /// </summary>
        private readonly string _cacheKey;
        /// <summary>
        /// A single serializer built from CourseManager's settings is used for every read, so
        /// course JSON is always parsed with the same settings.
        /// </summary>
        private readonly JsonSerializer _serializer = JsonSerializer.Create(CourseManager.SerializerSettings);
        /// <summary>
        /// Holds the subscription tokens so Dispose can unsubscribe them.
        /// </summary>
        private readonly List<IDisposable> _eventTokens = new List<IDisposable>();

        /// <summary>
        /// SetCourseMetaData writes this file. Only the parse-failure path reads it back, to attach
        /// the raw JSON to the error report.
        /// </summary>
        private string CoursesMetaDataPath => Path.Combine(CacheKeyPath, "course.json");
        public string CacheKeyPath { get; }
        public string NativeImagePath { get; }
        /// <summary>
        /// Null until a course whose splash view has an image URI has been read.
        /// </summary>
        public string CourseSplashScreenPath => GetCourseSplashScreenPath();
        public Func<string, CancellationToken, Task<Stream>> DownloadByTypeFunc { get; }
        public Course Course { get; private set; }
        public CourseMetaData CourseMetaData { get; private set; }
        /// <summary>
        /// Created only after a successful metadata read. The null checks throughout treat null as
        /// "no course loaded".
        /// </summary>
        private CourseViews _courseViewsHelper;

        public CourseService(
            ILogger<CourseService> logger,
            IQuavitoEventService eventService,
            IFileSystem fileSystem,
            IPlatformHelperService platformHelper,
            ISettingsService settingsService,
            IErrorHandlingService errorHandlingService,
            ISiteService siteService,
            Func<string, CancellationToken, Task<Stream>> downloadByTypeFunc,
            string cacheKey,
            bool preloadViews,
            bool initializeCourseOnSiteConnectedEvent)
        {
            _logger = logger;
            _eventService = eventService;
            _fileSystem = fileSystem;
            _platformHelper = platformHelper;
            _settingsService = settingsService;
            _errorHandlingService = errorHandlingService;
            _siteService = siteService;
            DownloadByTypeFunc = downloadByTypeFunc;
            _cacheKey = cacheKey;
            // For cache key "abc" this gives the course data directory plus "abc". The key is not
            // checked here: an empty key only fails later, in ValidateProperties.
            CacheKeyPath = _fileSystem.Path.Combine(FilePaths.CourseDataDirectoryPath, _cacheKey);
            _preloadViews = preloadViews;
            NativeImagePath = FilePaths.CourseImageDirectoryPath;
            if (initializeCourseOnSiteConnectedEvent)
            {
                // On every site connection this re-runs initialization with the Course held at
                // that moment, on a background thread. CourseInitializedEvent is published only if
                // Course is non-null.
                _eventTokens.Add(_eventService.GetEvent<SiteConnectedEvent>().Subscribe(() => InitializeCourse(Course), ThreadOption.Background));
            }
        }

        /// <summary>
        /// Runs first in SetCourseMetaData, so an empty key or a missing download function throws
        /// InvalidOperationException before any directory is created or anything is downloaded.
        /// </summary>
        private void ValidateProperties()
        {
            if (string.IsNullOrEmpty(_cacheKey))
            {
                throw new InvalidOperationException($"{nameof(_cacheKey)} is null or empty");
            }
            if (DownloadByTypeFunc == null)
            {
                throw new InvalidOperationException($"{nameof(DownloadByTypeFunc)} is null");
            }
        }

        /// <summary>
        /// Returns true when the metadata was downloaded, cached and parsed. Returns false when
        /// ReadCourseMetaData cannot parse it, because that method handles its own errors. Failures
        /// in directory creation, download or writing are logged, shown to the user and rethrown.
        /// </summary>
        public async Task<bool> SetCourseMetaData()
        {
            ValidateProperties();
            const string method = nameof(SetCourseMetaData);
            var miniLog = new StringBuilder();
            Exception exception = null;
            miniLog.AppendLine(method + " starting.");
            try
            {
                // File.Create below needs the directory to exist.
                if (!_fileSystem.Directory.Exists(CacheKeyPath))
                {
                    _fileSystem.Directory.CreateDirectory(CacheKeyPath);
                }
                await using (var metaDataStream = await DownloadByTypeFunc("metadata", CancellationToken.None).ConfigureAwait(false))
                {
                    await using (var writeStream = _fileSystem.File.Create(CoursesMetaDataPath))
                    {
                        miniLog.AppendLine(method + " writing to disk...");
                        await metaDataStream.CopyToAsync(writeStream).ConfigureAwait(false);
                        // Rewinds the downloaded stream after copying it to disk so the same bytes
                        // can be parsed. A non-seekable stream makes Seek throw, which ends up in
                        // the catch block.
                        metaDataStream.Seek(0, SeekOrigin.Begin);
                        miniLog.AppendLine(method + " reading course metadata...");
                        return ReadCourseMetaData(metaDataStream);
                    }
                }
            }
            catch (Exception e)
            {
                // Captured so the finally block logs the mini-log at error level rather than
                // information.
                exception = e;
                ApiExceptionLoggingHandler.HandleApiExceptions(
                    method,
                    miniLog,
                    e,
                    e.Message);
                _errorHandlingService.NotifyUser(e, GetType(), false, nameof(SetCourseMetaData));
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }
            finally
            {
                // The accumulated steps are written as a single log entry, whichever way the
                // method exits.
                miniLog.AppendLine(method + " finished.");
                if (exception != null)
                {
                    _logger.LogError(exception, miniLog.ToString());
                }
                else
                {
                    _logger.LogInformation(miniLog.ToString());
                }
            }
        }

        /// <summary>
        /// Does nothing until a course has been read.
        /// </summary>
        public Task DownloadCourseSplashScreen()
        {
            if (_courseViewsHelper == null)
            {
                return Task.CompletedTask;
            }

            _logger.LogInformation("Downloading Course Splash Screen");
            return _courseViewsHelper.DownloadCourseSplashScreen();
        }

        public Task DownloadTopViews()
        {
            if (_courseViewsHelper == null)
            {
                return Task.CompletedTask;
            }

            _logger.LogInformation("Downloading Course Top Views");
            return _courseViewsHelper.DownloadTopViews();
        }

        /// <summary>
        /// Returns false for a null bay or when no course is loaded. Otherwise it awaits the
        /// helper's bay setup, then publishes BayInitializedEvent with the bay, followed by
        /// CameraSetupChangedEvent.
        /// </summary>
        public async Task<bool> InitializeBay(Bay bay, bool addDownTheLineLandscape = false)
        {
            if (bay == null)
            {
                return false;
            }

            if (_courseViewsHelper == null)
            {
                return false;
            }

            _logger.LogInformation("Initialize bay {BayName} - id: {BayId}, dynamic: {BayIsDynamic}", bay.Name, bay.Id, bay.IsDynamic);
            await _courseViewsHelper.InitializeBay(bay);
            _eventService.GetEvent<BayInitializedEvent>().Publish(bay);
            _eventService.GetEvent<CameraSetupChangedEvent>().Publish();

            return true;
        }

        /// <summary>
        /// Raised with the helper's done flag when hit-area preloading finishes, at most once per
        /// helper.
        /// </summary>
        public event EventHandler<bool> OnHitAreasInitializeDoneEvent;
        /// <summary>
        /// True only when a helper exists and reports that its hit-area preload is done.
        /// </summary>
        public bool IsHitAreasInitialized => _courseViewsHelper is { IsPreloadingHitAreasDone: true };

        public View GetView(ViewType viewType, string id = null)
        {
            View GetViewInternal()
            {
                if (_courseViewsHelper == null)
                {
                    return null;
                }
                // The id is used only for DynamicBaysHitArea with a non-blank id. For example,
                // ViewType.Splash with id "7" ignores the id.
                return viewType == ViewType.DynamicBaysHitArea && !string.IsNullOrWhiteSpace(id) ? _courseViewsHelper.GetView(viewType, id) : _courseViewsHelper.GetView(viewType);
            }

            var view = GetViewInternal();
            // Every lookup is logged, including those that return null.
            _logger.LogInformation("Got View for Type: {ViewType} and Id: {Id} - {View}", viewType, id, view?.ToString());
            return view;
        }

        /// <summary>
        /// Returns null when no course is loaded, and unlike the overload above it logs nothing.
        /// </summary>
        public View GetView(ViewType viewType, Bay bay)
        {
            return _courseViewsHelper?.GetView(viewType, bay);
        }

        /// <summary>
        /// Disposing the StreamReader also closes the given stream. The result can be null, which
        /// the caller treats as a failure.
        /// </summary>
        private Course ReadCourseMetadataStream(Stream stream)
        {
            using (var sr = new StreamReader(stream))
            using (var reader = new JsonTextReader(sr))
            {
                return _serializer.Deserialize<Course>(reader);
            }
        }

        /// <summary>
        /// Returns false after reporting the error when the stream does not yield a course. On
        /// success it replaces Course, CourseMetaData and the views helper, and starts preloading
        /// if configured.
        /// </summary>
        private bool ReadCourseMetaData(Stream stream)
        {
            void PreloadHitAreaViewsDone(object sender, bool isDone)
            {
                // The handler removes itself, so the event is relayed only once per helper.
                _courseViewsHelper.OnPreloadingHitAreaViewsDone -= PreloadHitAreaViewsDone;
                OnHitAreasInitializeDoneEvent?.Invoke(this, isDone);
            }

            Course course;
            try
            {
                course = ReadCourseMetadataStream(stream);
                if (course == null)
                {
                    throw new InvalidOperationException(@"Course was empty in stream");
                }
            }
            catch (Exception e)
            {
                _errorHandlingService.NotifyUser(e, GetType(), false, nameof(ReadCourseMetaData));
                // Error context collects the site name, the server URL and the cache path, plus
                // the cached JSON when it can be read.
                var errorData = new Dictionary<string, string>
                {
                    { "Site", _siteService.SiteInfo?.DisplayName },
                    { "Site Server Url", _settingsService.SiteBaseUrl.ToString() },
                    { "Metadata Path", CoursesMetaDataPath },
                };
                // Kept in its own try so that a failure to read the cached file cannot hide the
                // original parse failure.
                try
                {
                    if (_fileSystem.File.Exists(CoursesMetaDataPath))
                    {
                        using (var inputStream = _fileSystem.File.OpenRead(CoursesMetaDataPath))
                        using (var reader = new StreamReader(inputStream))
                        {
                            errorData.Add("Metadata JSON", reader.ReadToEnd());
                        }
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "Could not read metadata to the handled exception errorData dict");
                }

                _errorHandlingService.TrackHandledException(new Exception($"Could not read course metadata", e), errorData);
                // Only Course is cleared. CourseMetaData and the views helper from an earlier
                // successful read stay as they were.
                Course = null;
                return false;
            }
            Course = course;
            CourseMetaData = new CourseMetaData(course);
            // Each successful read replaces any earlier helper.
            _courseViewsHelper = new CourseViews(_logger, _siteService, _platformHelper, this, _fileSystem, Course);
            if (_preloadViews)
            {
                _courseViewsHelper.PreloadViews();
                _courseViewsHelper.OnPreloadingHitAreaViewsDone += PreloadHitAreaViewsDone;
            }

            _logger.LogTrace("Course loaded: {CourseName}", Course?.Name);

            return true;
        }

        /// <summary>
        /// Reached only from the site-connected subscription, which passes the currently held
        /// Course. Nothing is published when that course is null.
        /// </summary>
        private void InitializeCourse(Course course)
        {
            Course = course;
            _logger.LogTrace("Initialize course: {CourseName}", Course?.Name);
            if (course == null)
            {
                return;
            }
            _eventService.GetEvent<CourseInitializedEvent>().Publish();
        }

        private string GetCourseSplashScreenPath()
        {
            var splashView = _courseViewsHelper?.GetView(ViewType.Splash);
            var uri = splashView?.Image?.Uri;

            // For example, URI "splash.png" gives the course image directory plus "splash.png".
            // There is no splash path when no splash view or image URI exists.
            return uri != null ? Path.Combine(NativeImagePath, uri) : null;
        }

        /// <summary>
        /// Disposes each subscription token, then clears the list, so a second Dispose call does
        /// nothing more.
        /// </summary>
        public void Dispose()
        {
            if (_eventTokens == null)
            {
                return;
            }

            foreach (var disposable in _eventTokens)
            {
                disposable.Dispose();
            }

            _eventTokens.Clear();
        }
    }
}
