/*
 * Selects the views of one course that match this device and downloads their images to disk. Each
 * lookup builds a resolution id from an aspect word and a ratio word, then takes the first
 * matching view or throws CourseViewNotFoundException. The aspect word is landscape on tablets,
 * portrait otherwise, and always landscape for hit areas. The ratio word is 16_9 on Android
 * tablets and x2 otherwise. All downloads go through one CourseImageDownloader built from the
 * course service's image path and download function. Hit-area preloading runs in the background
 * and signals through IsPreloadingHitAreasDone and its event; splash, top and bay downloads are
 * awaited by callers and rethrow failures.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Abstractions;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.DrivingRangeApp.Exceptions;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Helpers;
using SyvaTro.DrivingRangeApp.Services;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Models.Courses
{
    public class CourseViews
    {
        private readonly ILogger _logger;
        private readonly IPlatformHelperService _platformHelperService;
        private readonly ISiteService _siteService;
        private readonly Course _course;
        
        private readonly CourseImageDownloader _courseImageDownloader;
        private bool _preloadingViewsFinished;
        private readonly string _aspectIdentifier;
        
        public event EventHandler<bool> OnPreloadingHitAreaViewsDone;

        public bool IsPreloadingHitAreasDone
        {
            get => _preloadingViewsFinished;
            // Every assignment raises the event with true, whatever value is set and even if it is
            // unchanged.
            private set
            {
                _preloadingViewsFinished = value;
                OnPreloadingHitAreaViewsDone?.Invoke(this, true);
            }
        }

        public CourseViews(ILogger logger, 
            ISiteService siteService,
            IPlatformHelperService platformHelperService,
            ICourseService courseService,
            IFileSystem fileSystem,
            Course course)
        {
            if (course is null)
            {
                throw new ArgumentNullException(nameof(course));
            }
            
            _logger = logger;
            _siteService = siteService;
            _platformHelperService = platformHelperService;
            _course = course;
            // Built here from the course service, so every download of this instance shares one
            // retry policy and one target directory.
            _courseImageDownloader = new CourseImageDownloader(logger, fileSystem, courseService.NativeImagePath, courseService.DownloadByTypeFunc);
            _aspectIdentifier = _platformHelperService.IsTablet ? "landscape" : "portrait";
        }

        /// <summary>
        /// Starts preloading on the thread pool without awaiting it; callers learn of completion
        /// through IsPreloadingHitAreasDone or the event, not through a returned task.
        /// </summary>
        public void PreloadViews()
        {
            Task.Run(InternalPreloadViews);
        }

        private async Task InternalPreloadViews()
        {
            _logger.LogInformation("Preloading course hit area views");

            try
            {
                await DownloadCourseHitAreaViews().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed preloading course hit area views");
            }
            
            // Reached after success and after a logged failure alike, so listeners are told
            // preloading ended, not that it succeeded.
            IsPreloadingHitAreasDone = true;
        }

        private async Task DownloadCourseHitAreaViews()
        {
            _logger.LogInformation("Load course hit area views");

            var hitAreas = _course?.HitAreas?.ToList();
            // A course without hit areas is treated as an error, which InternalPreloadViews
            // catches and logs.
            if (hitAreas is null || !hitAreas.Any())
            {
                throw new CourseNoHitAreasFoundException(nameof(DownloadCourseHitAreaViews), _siteService.SiteInfo.Id);
            }

            var tasks = new List<Task>();
            // Each hit area is listed once per resolution but looked up for this device's, so each
            // id is downloaded once; two downloads of one file would clash.
            foreach (var hitArea in hitAreas.DistinctBy(h => h.Tags.HitAreaId))
            {
                // A missing resolution for an id makes this lookup throw and ends the loop.
                // Downloads use the default forceUpdate of true, so each preload deletes and
                // refetches the files.
                var dynamicBaysHitAreaView = GetDynamicBaysHitAreaView(hitArea.Tags.HitAreaId);
                if (dynamicBaysHitAreaView is not null)
                {
                    tasks.Add(_courseImageDownloader.DownloadImageForView(
                        dynamicBaysHitAreaView,
                        dynamicBaysHitAreaView.Type));
                }
            }

            try
            {
                // The downloads run concurrently; the first failure, or a timeout raised through
                // TimeoutAfter(30000), is passed to ApiExceptionLoggingHandler, logged and
                // rethrown.
                await Task.WhenAll(tasks.ToArray()).TimeoutAfter(30000).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                ApiExceptionLoggingHandler.HandleApiExceptions(nameof(DownloadCourseHitAreaViews), _logger, ex);
                _logger.LogError(ex, "Couldn't find the course hit area view.");
                throw;
            }
        }

        public async Task DownloadCourseSplashScreen()
        {
            // A course without a splash view fails here before any download starts; the download
            // itself is forced.
            if (_course.Splash is null)
            {
                throw new InvalidOperationException("Course Splash is null. Cannot download image.");
            }
            try
            {
                await _courseImageDownloader.DownloadImageForView(_course.Splash, _course.Splash.Type)
                    .TimeoutAfter(10000)
                    .ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                ApiExceptionLoggingHandler.HandleApiExceptions(nameof(DownloadCourseSplashScreen), _logger, ex);
                _logger.LogError(ex, "Downloading the splash screen failed");
                throw;
            }
        }

        public async Task DownloadTopViews()
        {
            try
            {
                // GetTopView runs inside the try, so a missing top view is logged and rethrown
                // just like a failed download.
                var topView = GetTopView();
                await _courseImageDownloader
                    .DownloadImageForView(topView, topView.Type)
                    .TimeoutAfter(10000)
                    .ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                ApiExceptionLoggingHandler.HandleApiExceptions(nameof(DownloadTopViews), _logger, ex);
                _logger.LogError(ex, "Downloading the game dispersion view failed");
                throw;
            }
        }

        /// <summary>
        /// Initialize images for the specific bay when someone enters the bay.
        /// </summary>
        public async Task InitializeBay(Bay bay)
        {
            _logger.LogInformation("Initialize bay {BayName} - id: {BayId}", bay.Name, bay.Id);
            if (_course is null)
            {
                _logger.LogInformation("Initialize bay failed because no course data available");
                throw new InvalidOperationException("Cannot initialize bay with empty course data");
            }
            
            // The list is built eagerly, so a missing top, down-the-line or hit-it view throws
            // before any download; views with a null Type are skipped. Select is lazy, so
            // downloads start only when Task.WhenAll enumerates it inside the timed block. Only
            // types containing top in any letter case are forced: a type such as TopView is
            // refetched, while other types reuse a file already on disk.
            var tasks = new List<View>
            {
                GetTopView(),
                GetDownTheLineViewForBay(bay),
                GetGameHitItViewForBay(bay)
            }.Where(v => v.Type is not null)
            .Select(v => _courseImageDownloader.DownloadImageForView(v,
                v.Type,
                v.Type.ToLowerInvariant().Contains("top")));

            _logger.LogInformation("Downloading images for bay {BayName}", bay.Name);

            var sw = new Stopwatch();
            bool[] results;
            try
            {
                sw.Start();
                // results is assigned only on success; on failure or timeout the finally block
                // still logs the elapsed time and the exception propagates.
                results = await Task.WhenAll(tasks).TimeoutAfter(30000)
                    .ConfigureAwait(false);
            }
            finally
            {
                sw.Stop();
                _logger.LogInformation("Downloading the images for bay {BayName} took: {Seconds} secs", bay.Name, sw.Elapsed.TotalSeconds);
            }
            // A false from any download rejects the bay even when none of them threw.
            if (!results.All(r => r))
            {
                throw new InvalidOperationException("Could not initialize bay as not all images were downloaded");
            }
        }

        public View GetView(ViewType viewType)
        {
            // The Splash case returns the course's splash view as is, which may be null, and
            // DynamicBaysHitArea resolves to the top hit area. Other types throw
            // ArgumentOutOfRangeException.
            return viewType switch
            {
                ViewType.Splash => _course.Splash,
                ViewType.DynamicBaysHitArea => GetTopHitAreaView(),
                ViewType.Top => GetTopView(),
                _ => throw new ArgumentOutOfRangeException(nameof(viewType), viewType, "View of type not found")
            };
        }
        
        /// <summary>
        /// DynamicBaysHitArea is the only type looked up by id, and the id is matched against the
        /// HitAreaId tag.
        /// </summary>
        public View GetView(ViewType viewType, string id)
        {
            return viewType switch
            {
                ViewType.DynamicBaysHitArea => GetDynamicBaysHitAreaView(id),
                _ => throw new ArgumentOutOfRangeException(nameof(viewType), viewType, "View of type not found")
            };
        }
        
        public View GetView(ViewType viewType, Bay bay)
        {
            // A null bay yields null before dispatch, even for ViewType.Top, whose lookup does not
            // use the bay.
            if (bay is null)
            {
                return null;
            }
            
            return viewType switch
            {
                ViewType.Top => GetTopView(),
                ViewType.DownTheLine => GetDownTheLineViewForBay(bay),
                ViewType.GamesHitIt => GetGameHitItViewForBay(bay),
                _ => throw new ArgumentOutOfRangeException(nameof(viewType), viewType, "View of type not found")
            };
        }
        
        private View GetTopHitAreaView()
        {
            // Hit areas always use the landscape aspect, unlike top and bay views, which follow
            // the device's aspect identifier.
            var resolutionId = CourseHelper.GetResolutionIdForCurrentDevice("landscape", GetRatioIdentifier());
            var hitArea = _course.HitAreas?.FirstOrDefault(h =>
                h.Tags?.Type == "TopHitArea" &&
                h.Tags.ResolutionId == resolutionId);

            if (hitArea is not null)
            {
                return hitArea;
            }

            _logger.LogCritical("Couldn't find any TopHitArea");
            throw new CourseViewNotFoundException(nameof(GetTopHitAreaView), ViewType.DynamicBaysHitArea, _siteService.SiteInfo.Id, resolutionId);
        }
        
        private View GetDynamicBaysHitAreaView(string hitAreaId)
        {
            var resolutionId = CourseHelper.GetResolutionIdForCurrentDevice("landscape", GetRatioIdentifier());
            // Entries lacking Tags are skipped; the first entry with the given HitAreaId and this
            // device's resolution wins.
            var hitArea = _course.HitAreas?.FirstOrDefault(h =>
                h.Tags?.HitAreaId == hitAreaId && h.Tags is not null && h.Tags.ResolutionId == resolutionId);

            if (hitArea is not null)
            {
                return hitArea;
            }

            _logger.LogCritical("Couldn't find any DynamicBaysHitArea");
            throw new CourseViewNotFoundException(nameof(GetDynamicBaysHitAreaView), ViewType.DynamicBaysHitArea, _siteService.SiteInfo.Id, resolutionId, hitAreaId);
        }

        private View GetTopView()
        {
            var resolutionId = CourseHelper.GetResolutionIdForCurrentDevice(_aspectIdentifier, GetRatioIdentifier());
            // Top views without Tags are dropped before matching; a null course or Top list gives
            // null and ends in CourseViewNotFoundException.
            var view = _course?.Top?.Where(x => x.Tags is not null).ToList()
                ?.FirstOrDefault(x => x.Tags.ResolutionId == resolutionId);

            if (view is not null)
            {
                return view;
            }

            _logger.LogCritical("Couldn't find any GameDispersionView");
            throw new CourseViewNotFoundException(nameof(GetTopView), ViewType.Top, _siteService.SiteInfo.Id, resolutionId);
        }

        private View GetDownTheLineViewForBay(Bay bay)
        {
            return GetViewForBay(bay, "downtheline", ViewType.DownTheLine);
        }

        private View GetGameHitItViewForBay(Bay bay)
        {
            return GetViewForBay(bay, "hitit", ViewType.GamesHitIt);
        }

        private View GetViewForBay(Bay bay, string angle, ViewType type)
        {
            var resolutionId = CourseHelper.GetResolutionIdForCurrentDevice(_aspectIdentifier, GetRatioIdentifier());
            // CourseHelper maps the bay to the id used in the course data. The angle is matched as
            // a lowercase substring, so an Angle tag of DownTheLine matches downtheline.
            var bayId = CourseHelper.GetBayIdForCourseMetaData(_course, bay);

            var view = _course.Launch.FirstOrDefault(x => x.Tags?.BayId == bayId &&
                                                          x.Tags is not null &&
                                                          x.Tags.ResolutionId == resolutionId &&
                                                          x.Tags.Angle.ToLowerInvariant()
                                                              .Contains(angle));
            
            if (view is not null)
            {
                return view;
            }
            
            _logger.LogCritical("Couldn't find any {ViewType} for bay: {BayId}", type, bay.Id);
            throw new CourseViewNotFoundException(nameof(GetDownTheLineViewForBay), type, _siteService.SiteInfo.Id, resolutionId, bay);
        }

        private string GetRatioIdentifier()
        {
            // Only Android tablets use 16_9; phones, and tablets on other platforms, use x2.
            return _platformHelperService.IsTablet && _platformHelperService.Platform == SyvaTro.DrivingRangeApp.Services.Platform.Android ? 
                "16_9" : 
                "x2";
        }
    }
}
