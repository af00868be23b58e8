/*
 * Runs the app's demo mode. It unpacks the bundled zip for the chosen fixed or dynamic range into
 * the documents folder, loads that range's manifest, site API data and stroke catalogue, and
 * replays recorded strokes, patched to the current player, as simulated shots. Assigning the
 * private Enabled property drives everything else: it clears the last bay, refreshes the language,
 * publishes an activation event, and on a background task reconnects the site and profile services
 * before raising EnabledChanged. SelectDemoRange and LoadDemoAsset wait on that event through a
 * one-shot handler, so their callers resume only after reconnection has run. SimulateShot then
 * waits for the trajectory animation to finish or for a 15-second timeout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using MvvmCross;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Account;
using SyvaTro.Api.Range.Abstractions.Models.Activity;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Debugging.Services;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.Demo;
using SyvaTro.DrivingRangeApp.Models.Demo.Api;
using SyvaTro.DrivingRangeApp.Models.Events.Demo;
using SyvaTro.DrivingRangeApp.Models.Events.Profile;
using SyvaTro.DrivingRangeApp.Models.Events.Strokes;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Services
{
    public class DemoService : IDemoService
    {
        /// <summary>
        /// Parent folder, under the documents folder, for extracted ranges. Each zip lands in its
        /// own subfolder named after the zip without its extension, for example
        /// demo_asset/demo_fixed_range.
        /// </summary>
        public const string DemoAssetPath = "demo_asset";
        /// <summary>
        /// The manifest entry has this name both inside the zip and in the extracted folder. Its Id
        /// and Revision decide whether an existing extraction is reused.
        /// </summary>
        private const string DemoAssetManifestFilename = "manifest.json";
        private readonly ILogger<VersionService> _logger;
        private readonly IQuavitoEventService _eventService;
        private readonly IUserInteraction _userInteraction;
        private readonly IPlatformHelperService _helperService;
        private readonly IDemoSimulateShotService _simulateShotService;
        private readonly IDebugSettingsService _debugSettingsService;
        /// <summary>
        /// Backing field for Enabled. The property setter is the only writer, so every change runs
        /// its side effects.
        /// </summary>
        private bool _enabled;

        /// <summary>
        /// The five service properties here are resolved from the MvvmCross container on first
        /// access and cached in the fields below, rather than taken in the constructor.
        /// </summary>
        private ILanguageService LanguageService =>
            _languageService ?? (_languageService = Mvx.IoCProvider.Resolve<ILanguageService>());

        private ISiteService SiteService =>
            _siteService ?? (_siteService = Mvx.IoCProvider.Resolve<ISiteService>());

        private IAnalyticsService AnalyticsService =>
            _analyticsService ?? (_analyticsService = Mvx.IoCProvider.Resolve<IAnalyticsService>());

        private IProfileService ProfileService =>
            _profileService ?? (_profileService = Mvx.IoCProvider.Resolve<IProfileService>());

        private INavigationFlowService NavigationFlowService => _navigationFlowService ??
                                                                (_navigationFlowService =
                                                                    Mvx.IoCProvider.Resolve<
                                                                        INavigationFlowService>());

        private ILanguageService _languageService;
        private ISiteService _siteService;
        private IAnalyticsService _analyticsService;
        private IProfileService _profileService;
        private INavigationFlowService _navigationFlowService;

        /// <summary>
        /// Root for all extracted demo assets: the platform's documents folder.
        /// </summary>
        private string AppRootPath => Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

        public event EventHandler<bool> EnabledChanged;

        /// <summary>
        /// Empty when DemoRangeType is neither Dynamic nor Fixed.
        /// </summary>
        public string FacilityName => GetFacilityName();

        public DemoRangeType DemoRangeType { get; set; }
        /// <summary>
        /// Manifest, ApiData and StrokeData are filled only by LoadDemoAsset with extract set to
        /// true. UnloadDemoAsset nulls them again.
        /// </summary>
        public Manifest Manifest { get; private set; }
        public ApiData ApiData { get; private set; }
        public StrokeData StrokeData { get; private set; }
        public Profile Profile { get; set; }
        public SystemVersion SystemVersion { get; }
        /// <summary>
        /// Stroke JSON files are resolved relative to this folder. It is set only on the extracting
        /// path of LoadDemoAsset.
        /// </summary>
        public string CurrentDemoAssetPath { get; private set; }

        public bool IsSalesDemo => _debugSettingsService.IsSalesDemoEnabled;

        public DemoService(ILogger<VersionService> logger, IQuavitoEventService eventService,
            IUserInteraction userInteraction, IPlatformHelperService helperService,
            IDemoSimulateShotService simulateShotService, IDebugSettingsService debugSettingsService)
        {
            _logger = logger;
            _eventService = eventService;
            _userInteraction = userInteraction;
            _helperService = helperService;
            _simulateShotService = simulateShotService;
            _debugSettingsService = debugSettingsService;
            SystemVersion = new SystemVersion
            {
                Version = "1.0.0",
                Apps = new SystemVersionApps
                {
                    Android =
                        new SystemVersionApp
                        {
                            MinVersion = new Version(1, 0, 0)
                        },
                    Ios =
                        new SystemVersionApp
                        {
                            MinVersion = new Version(1, 0, 0)
                        },
                    Ipad =
                        new SystemVersionApp
                        {
                            MinVersion = new Version(1, 0, 0)
                        }
                }
            };
        }

        /// <summary>
        /// Set from outside. It is cleared by EndDemoMode and OnSiteDisconnected. The site service
        /// reconnects only while both this and Enabled are true.
        /// </summary>
        public bool Initialized { get; set; }

        public bool Enabled
        {
            get => _enabled;
            // The setter has no equality check, so assigning the same value still reruns every
            // side effect and raises EnabledChanged again.
            private set
            {
                _enabled = value;
                NavigationFlowService.LastSelectedBay = null;
                LanguageService.UpdateCurrent(LanguageService.CurrentSelectedLanguage?.CultureInfo, true);
                _eventService.GetEvent<DemoModeActivationChangeEvent>().Publish(_enabled);
                // Fire-and-forget. The setter returns before reconnection finishes, and
                // EnabledChanged is raised from this background task, not from the assigning
                // thread.
                Task.Run(ReconnectAndPublishEvents);
            }
        }

        /// <summary>
        /// Each connect is capped at 10 seconds and its exceptions are swallowed. A failed or
        /// timed-out connect therefore still lets the login event and EnabledChanged fire.
        /// </summary>
        private async Task ReconnectAndPublishEvents()
        {
            if (Enabled && Initialized)
            {
                try
                {
                    await SiteService.ConnectAsync(new CancellationTokenSource(TimeSpan.FromSeconds(10)).Token)
                        .ConfigureAwait(false);
                }
                catch (Exception)
                {
                    // Ignore failed flag
                }
            }

            try
            {
                await ProfileService.ConnectAsync(new CancellationTokenSource(TimeSpan.FromSeconds(10)).Token)
                    .ConfigureAwait(false);
            }
            catch (Exception)
            {
                // Ignore failed flag
            }

            _eventService.GetEvent<LoginChangingEvent>().Publish();

            // Passes Enabled as it is now, which can differ from the value that started this task
            // if Enabled changed again in the meantime.
            EnabledChanged?.Invoke(this, Enabled);
        }

        /// <summary>
        /// Does nothing outside demo mode. Otherwise it asks the user first, and EndDemoMode runs
        /// only on confirmation.
        /// </summary>
        public void ExitDemoMode()
        {
            if (!Enabled) return;

            _userInteraction.Confirm(string.Empty, () =>
            {
                // Checked again inside the callback because demo mode may have ended while the
                // dialog was open.
                if (!Enabled) return;

                EndDemoMode();
            }, Strings.ExitDemoMessage, Strings.Affirmation, Strings.Negation);
        }

        /// <summary>
        /// Drops the loaded data first, then disconnects the site synchronously, blocking the
        /// caller. Clearing Enabled afterwards starts a background pass that, with Enabled false,
        /// reconnects only the profile service.
        /// </summary>
        public void EndDemoMode()
        {
            UnloadDemoAsset();

            if (SiteService.IsConnected)
            {
                SiteService.DisconnectAsync()
                    .GetAwaiter().GetResult();
            }

            Enabled = false;
            Initialized = false;
        }

        private string GetFacilityName()
        {
            var facilityName = "";

            if (DemoRangeType == DemoRangeType.Dynamic)
            {
                facilityName = Strings.DemoDynamicSiteFacilityName;
            }
            else if (DemoRangeType == DemoRangeType.Fixed)
            {
                facilityName = Strings.DemoFixedSiteFacilityName;
            }

            return facilityName;
        }

        /// <summary>
        /// Only flips Enabled. No asset is loaded here.
        /// </summary>
        public void StartDemoMode()
        {
            if (Enabled) return;

            Enabled = true;
        }

        /// <summary>
        /// Returns false without enabling when demo mode is already enabled and initialized, or
        /// when loading the asset throws. Errors from the disconnect are ignored.
        /// </summary>
        public async Task<bool> SelectDemoRange(DemoRangeType demoRangeType, bool waitForEnabledEvents = true)
        {
            if (Enabled && Initialized) return false;

            try
            {
                await SiteService.DisconnectAsync(true, null,
                    new CancellationTokenSource(TimeSpan.FromSeconds(10)).Token);
                // Skipped when the disconnect throws. If demo mode was on, this turns it off,
                // which runs the full Enabled side effects before the new range is set.
                OnSiteDisconnected();
            }
            catch (Exception)
            {
                // Ignore failed flag
            }

            DemoRangeType = demoRangeType;

            try
            {
                // With the default extract = false this call only builds the demo Profile.
                // Manifest, ApiData and StrokeData keep whatever values they already had.
                await LoadDemoAsset();
            }
            catch (Exception e)
            {
                _logger.LogError(e, $"Could not load demo asset of type: {demoRangeType}");
                _userInteraction.Alert(Strings.ErrorHandlingServiceUnknownError, null, Strings.Error);
                return false;
            }

            var tcs = new TaskCompletionSource<bool>();

            if (waitForEnabledEvents)
            {
                // One-shot handler: it unsubscribes itself on the first EnabledChanged and
                // completes the wait. It is attached before Enabled is set so the event raised
                // from the background task cannot be missed, and the method then always returns
                // true.
                EventHandler<bool> onEnabledChanged = null;
                onEnabledChanged = (o, enabled) =>
                {
                    EnabledChanged -= onEnabledChanged;
                    tcs.TrySetResult(true);
                };
                EnabledChanged += onEnabledChanged;
                Enabled = true;

                return await tcs.Task;
            }

            // Returns at once while reconnection continues in the background.
            Enabled = true;
            return true;
        }

        /// <summary>
        /// Does nothing unless demo mode is on and the site uses a DemoRangeClient. A session
        /// subscribed to dynamic-bay launch measurements gets a launch measurement instead of a
        /// stroke.
        /// </summary>
        public async Task SimulateShot()
        {
            if (!Enabled) return;
            
            if (!(SiteService.RangeClient is DemoRangeClient demoRangeClient)) return;

            if (demoRangeClient.DemoSessionApi.SubscribedToDynamicBayLaunchMeasurements)
            {
                await SendDynamicBayLaunchMeasurement().ConfigureAwait(false);
                return;
            }

            var stroke = await FindStroke(demoRangeClient).ConfigureAwait(false);
            
            if (stroke == null)
                return;

            var tcs = new TaskCompletionSource<bool>();

            // If no animation-completed event arrives, the wait ends after 15 seconds. The result
            // value is not inspected.
            var timeoutToken = new CancellationTokenSource(TimeSpan.FromSeconds(15)).Token;
            timeoutToken.Register(() => tcs.TrySetResult(false));

            // Declared before Subscribe so the handler can dispose its own subscription. The
            // null-conditional covers a callback that arrives before Subscribe has returned.
            TacSubscriptionToken token = null;
            token = _eventService.GetEvent<LiveTrajectoryCarryAnimationCompletedEvent>()
                .Subscribe(s =>
                {
                    try
                    {
                        token?.Dispose();
                    }
                    catch (Exception)
                    {
                        // Ignore disposed exception
                    }

                    tcs.TrySetResult(true);
                }, ThreadOption.Background);

            // Subscribed above before the shot starts so a quick completion is not lost. The shot
            // itself runs on a separate task.
            Task.Run(() => _simulateShotService.SimulateShot(stroke));
            await tcs.Task;
        }

        /// <summary>
        /// Publishes one unoccupied measurement for the demo bay, with both bay and tee positions
        /// set to the bay's site location, then returns a 2-second delay. It returns an already
        /// completed task when no demo bay is found.
        /// </summary>
        private Task SendDynamicBayLaunchMeasurement()
        {
            var bay = GetDemoBay();
            if (bay == null) return Task.CompletedTask;

            _eventService.GetEvent<DynamicBayLaunchMeasurementEvent>()
                .Publish(new DynamicBayLaunchMeasurement
                {
                    Id = Guid.NewGuid().ToString(),
                    Timestamp = DateTimeOffset.Now,
                    BayId = bay.Id,
                    BayName = bay.Name,
                    BayPosition = new[] { bay.SiteLocation.X, bay.SiteLocation.Y, bay.SiteLocation.Z },
                    IsOccupied = false,
                    TeePosition = new[] { bay.SiteLocation.X, bay.SiteLocation.Y, bay.SiteLocation.Z }
                });

            return Task.Delay(TimeSpan.FromSeconds(2));
        }

        /// <summary>
        /// Narrows the stroke catalogue for the current activity, widening each filter when too few
        /// strokes remain, then reads the picked stroke's JSON and patches it. Returns null when
        /// there is no activity, the activity has no bay, or reading or patching fails.
        /// </summary>
        private async Task<Stroke> FindStroke(DemoRangeClient demoRangeClient)
        {
            if (demoRangeClient.DemoSessionApi.CurrentActivity == null)
                return null;

            var activity = demoRangeClient.DemoSessionApi.CurrentActivity;
            var isPractice = activity.Kind == "Practice";

            var target = demoRangeClient.DemoActivityApi.CurrentTarget;
            var club = demoRangeClient.DemoActivityApi.CurrentClub;

            var bay = activity.Bays.FirstOrDefault();
            if (bay == null) return null;

            // Uses the active player of the activity's first bay. Only that bay is considered.
            var player = await demoRangeClient.GetActivityBayPlayer(bay.ActivePlayerId);

            var possibleStrokes = StrokeData.Strokes;

            // Filter on target
            if (isPractice)
            {
                if (target != null)
                {
                    // Practice with a target keeps strokes recorded on that target. If there are
                    // none, it keeps every stroke that has any target.
                    possibleStrokes = possibleStrokes.Where(s => s.TargetId == target.Id).ToList();
                    if (possibleStrokes.Count < 1)
                    {
                        possibleStrokes = StrokeData.Strokes
                            .Where(s => !string.IsNullOrEmpty(s.TargetId))
                            .ToList();
                    }
                }
                else
                {
                    // Practice with no target keeps only strokes recorded without a target.
                    possibleStrokes = possibleStrokes.Where(s => s.TargetId == null).ToList();
                }

                // Filter on club
                if (club != null && club.Name != "-")
                {
                    // Only the Driver is matched by Id. Every other club maps to the shared pool
                    // of non-Driver strokes. A club named "-" is handled like no club.
                    if (club.Id == "Driver")
                    {
                        possibleStrokes = possibleStrokes.Where(s => s.Club == "Driver").ToList();
                    }
                    else
                    {
                        possibleStrokes = possibleStrokes.Where(s => s.Club != null && s.Club != "Driver")
                            .ToList();
                    }

                    // When the club filter leaves nothing, it starts again from the full catalogue
                    // and keeps any stroke with a club, dropping the target filter.
                    if (possibleStrokes.Count < 1)
                    {
                        possibleStrokes = StrokeData.Strokes
                            .Where(s => !string.IsNullOrEmpty(s.Club))
                            .ToList();
                    }
                }
                else
                {
                    // Without a usable club, only strokes recorded with no club remain, applied on
                    // top of the target filter.
                    possibleStrokes = possibleStrokes.Where(s => s.Club == null).ToList();
                }
            }
            else
            {
                // Hit-it activities want long shots. The minimum total drops from 180 to 170 to
                // 160 while fewer than two strokes match, and each retry starts from the full
                // catalogue. Example: one stroke at 185 and three between 170 and 180 gives four
                // strokes on the 170 pass.
                if (activity.Type.Contains("urn:syvatro:dr:hit-it:"))
                {
                    possibleStrokes = possibleStrokes
                        .Where(s => s.Measurement.Total.HasValue && s.Measurement.Total.Value >= 180)
                        .ToList();

                    if (possibleStrokes.Count < 2)
                    {
                        possibleStrokes = StrokeData.Strokes.Where(s =>
                            s.Measurement.Total.HasValue && s.Measurement.Total.Value >= 170)
                            .ToList();
                        if (possibleStrokes.Count < 2)
                        {
                            possibleStrokes = StrokeData.Strokes.Where(s =>
                                s.Measurement.Total.HasValue && s.Measurement.Total.Value >= 160)
                                .ToList();
                        }
                    }
                }
                else
                {
                    // Other activities pick a random site target and keep strokes recorded on it
                    // that land within 15, then 20, then 25 of it, widening while fewer than two
                    // remain. A single match after the 25 pass is still used.
                    var randomTarget = ApiData.Targets.Random();
                    var demoStrokes = possibleStrokes
                        .Where(s => s.TargetId == randomTarget.Id)
                        .ToList();

                    possibleStrokes = demoStrokes
                        .Where(s => s.Measurement.TargetDistance <= 15)
                        .ToList();

                    if (possibleStrokes.Count < 2)
                    {
                        possibleStrokes = demoStrokes
                            .Where(s => s.Measurement.TargetDistance <= 20)
                            .ToList();

                        if (possibleStrokes.Count < 2)
                        {
                            possibleStrokes = demoStrokes
                                .Where(s => s.Measurement.TargetDistance <= 25)
                                .ToList();
                        }
                    }
                }
            }


            // Pick a random stroke
            if (!possibleStrokes.Any()) possibleStrokes = StrokeData.Strokes;
            // Before this pick, an empty filtered list falls back to the whole catalogue.
            var demoStroke = possibleStrokes.Random();
            // Each catalogue entry's full stroke lives at the asset folder, then
            // Manifest.StrokesDataPath, then the entry's Id followed by .json.
            var path = Path.Combine(CurrentDemoAssetPath, Manifest.StrokesDataPath, $"{demoStroke.Id}.json");

            Stroke stroke;
            try
            {
                // Read or deserialize errors are logged and yield null, so SimulateShot returns
                // without firing a shot.
                stroke = PatchFullStroke(File.ReadAllText(path), player, target, club);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Exception while reading the stroke json");
                stroke = null;
            }

            return stroke;
        }

        /// <summary>
        /// Patches every catalogue stroke for the given player, target and club, in catalogue
        /// order. Entries that fail to load are logged and left out.
        /// </summary>
        public List<Stroke> GetPatchedStrokes(ActivityBayPlayer player, Target target, Club club)
        {
            var possibleStrokes = StrokeData.Strokes;
            var list = new List<Stroke>();

            foreach (var demoStroke in possibleStrokes)
            {
                var path = Path.Combine(CurrentDemoAssetPath, Manifest.StrokesDataPath, $"{demoStroke.Id}.json");

                try
                {
                    var stroke = PatchFullStroke(File.ReadAllText(path), player, target, club);
                    list.Add(stroke);
                }
                catch (Exception e)
                {
                    _logger.LogError(e, "Exception while reading the stroke json");
                }
            }

            return list;
        }

        /// <summary>
        /// Gives each copy a new identity: the given player, the target only when it has an Id
        /// (otherwise the recorded one stays), the club always replaced (null without a club), and
        /// a fresh Guid. The current UTC time is written in round-trip "o" format, so repeated
        /// shots from one file stay distinct.
        /// </summary>
        private static Stroke PatchFullStroke(string json, ActivityBayPlayer player, Target target, Club club)
        {
            var stroke = JsonConvert.DeserializeObject<Stroke>(json);

            stroke.Player = new Player
            {
                Id = player.Id,
                Name = player.Nickname
            };

            if (target?.Id != null)
            {
                stroke.TargetId = target.Id;
            }

            stroke.Club = club?.Id;

            stroke.Id = Guid.NewGuid();
            var now = DateTime.UtcNow;
            var nowString = now.ToString("o");

            if (stroke.MeasurementRaw != null)
            {
                stroke.Measurement.Id = stroke.Id;
                stroke.Measurement.Time = now;
                // The raw JSON copy gets the same Id and time as the typed measurement so both
                // views agree.
                stroke.MeasurementRaw["Id"] = stroke.Id;
                stroke.MeasurementRaw["Time"] = nowString;
            }

            if (stroke.SiteMeasurementRaw != null)
            {
                stroke.SiteMeasurement.Id = stroke.Id;
                stroke.SiteMeasurement.Time = now;
                stroke.SiteMeasurementRaw["Id"] = stroke.Id;
                stroke.SiteMeasurementRaw["Time"] = nowString;
            }

            if (stroke.ProBallMeasurementRaw != null)
            {
                stroke.ProBallMeasurement.Id = stroke.Id;
                stroke.ProBallMeasurement.Time = now;
                stroke.ProBallMeasurementRaw["Id"] = stroke.Id;
                stroke.ProBallMeasurementRaw["Time"] = nowString;
            }
            else
            {
                // With no pro-ball measurement, the already patched site measurement is reused in
                // its place.
                stroke.ProBallMeasurementRaw = stroke.SiteMeasurementRaw;
                stroke.ProBallMeasurement = stroke.SiteMeasurement;
            }

            return stroke;
        }

        /// <summary>
        /// With extract set, it extracts if needed, loads manifest, API data and strokes, logs an
        /// analytics event, builds the demo profile, then enables demo mode and waits for
        /// EnabledChanged. Without extract it only builds the profile.
        /// </summary>
        public async Task LoadDemoAsset(bool extract = false)
        {
            var serializer = new JsonSerializer();

            if (extract)
            {
                var filename = Path.GetFileNameWithoutExtension(DemoRangeTypeToDemoAssetFilename(DemoRangeType));
                CurrentDemoAssetPath = Path.Combine(AppRootPath, DemoAssetPath, filename);
                ExtractDemoAssetIfNeeded(serializer);

                var manifestPath = Path.Combine(CurrentDemoAssetPath, DemoAssetManifestFilename);

                // The StreamReader inside Deserialize closes the file stream once reading ends.
                Manifest = Deserialize<Manifest>(File.OpenRead(manifestPath), serializer);

                // Manifest paths use an "asset:" prefix, which is replaced by the extracted
                // folder. For example, asset:x.json becomes the folder path, then /x.json.
                var apiDataPath = Manifest.ApiDataFile.Replace("asset:", $"{CurrentDemoAssetPath}/");
                ApiData = PatchApiData(Deserialize<ApiData>(File.OpenRead(apiDataPath), serializer));
                // Keeps only launch areas whose name contains "Upper".
                RemoveLaunchAreas(ApiData);

                var strokeDataPath = Manifest.StrokeDataFile.Replace("asset:", $"{CurrentDemoAssetPath}/");
                StrokeData = Deserialize<StrokeData>(File.OpenRead(strokeDataPath), serializer);

                AnalyticsService.TrackEvent("Demo Mode", new Dictionary<string, string>  
                {  
                    { "Name", ApiData.SiteInfo.DisplayName } 
                }); 
            }

            // A new Profile with a new random Sub is built on every call.
            Profile = new Profile
            {
                Nickname = "Demo Player",
                Sub = Guid.NewGuid().ToString(),
                AcceptedMarketingConsent = true,
                EmailAddress = "demo@demo-range.example",
                FirstName = "Demo",
                LastName = "Player",
                Handicap = 10,
                Birthdate = new DateTime(1970, 1, 1, 12, 0, 0),
                PictureUrl = "res:image_demo_profile",
            };

            if (extract)
            {
                var tcs = new TaskCompletionSource<bool>();

                EventHandler<bool> onEnabledChanged = null;

                onEnabledChanged = (o, enabled) =>
                {
                    EnabledChanged -= onEnabledChanged;

                    tcs.TrySetResult(true);
                };

                EnabledChanged += onEnabledChanged;
                // Because the setter has no equality check, this still raises EnabledChanged when
                // demo mode was already on, so the wait below ends.
                Enabled = true;

                await tcs.Task;
            }
        }

        /// <summary>
        /// Matches the manifest's bay name against site bays with a " (D)" suffix removed, so "Bay
        /// 3 (D)" matches "Bay 3". Returns null when the manifest, its bay name or the site bays
        /// are missing.
        /// </summary>
        public Bay GetDemoBay()
        {
            if (Manifest?.BayName == null) return null;
            if (SiteService?.Bays == null) return null;

            return SiteService.Bays.FirstOrDefault(b => b.Name.Replace(" (D)", string.Empty) == Manifest.BayName);
        }

        private void RemoveLaunchAreas(ApiData apiData)
        {
            var launchAreas = apiData.LaunchAreas;
            if (launchAreas != null)
            {
                apiData.LaunchAreas = launchAreas.Where(la => la.Name.Contains("Upper")).ToList();
            }
        }

        /// <summary>
        /// Replaces the site display name with the localized demo label. For the dynamic range it
        /// also marks the bay type as Dynamic.
        /// </summary>
        private ApiData PatchApiData(ApiData apiData)
        {
            if (DemoRangeType == DemoRangeType.Fixed)
            {
                apiData.SiteInfo.DisplayName = Strings.DemoMultiLevelSiteButtonText;
            }
            else if (DemoRangeType == DemoRangeType.Dynamic)
            {
                apiData.SiteInfo.DisplayName = Strings.DemoDynamicSiteButtonText;
                apiData.SiteInfo.BayType = "Dynamic";
            }

            return apiData;
        }

        /// <summary>
        /// Profile and CurrentDemoAssetPath are left as they are.
        /// </summary>
        private void UnloadDemoAsset()
        {
            Manifest = null;
            ApiData = null;
            StrokeData = null;
        }

        /// <summary>
        /// Throws FileNotFoundException when the bundled zip is missing. It skips extraction when
        /// the extracted manifest has the same Id and a Revision at least as high, so extracted
        /// revision 4 against bundled revision 4 is kept, while 3 against 4 is re-extracted.
        /// </summary>
        private void ExtractDemoAssetIfNeeded(JsonSerializer serializer)
        {
            var demoAssetFilename = DemoRangeTypeToDemoAssetFilename(DemoRangeType);

            using var assetStream = _helperService.GetResourceFileStream(demoAssetFilename);
            if (assetStream == null)
                throw new FileNotFoundException(
                    $"Demo asset for range type {DemoRangeType} not found as bundled resource with path: {demoAssetFilename}");

            using var archive = new ZipArchive(assetStream, ZipArchiveMode.Read);

            var assetManifest = OpenDemoAssetManifest(archive, serializer);
            var destinationPath = CurrentDemoAssetPath;

            if (Directory.Exists(destinationPath))
            {
                var manifestPath = Path.Combine(destinationPath, DemoAssetManifestFilename);
                if (File.Exists(manifestPath))
                {
                    var existingManifest = Deserialize<Manifest>(File.OpenRead(manifestPath), serializer);
                    if (assetManifest.Id == existingManifest.Id &&
                        existingManifest.Revision >= assetManifest.Revision)
                        return;
                }

                // A folder with no manifest, a different Id or an older revision is deleted
                // completely before extracting again.
                Directory.Delete(destinationPath, true);
            }

            if (!Directory.Exists(destinationPath))
                Directory.CreateDirectory(destinationPath);

            try
            {
                // Extracts into the parent demo_asset folder, not destinationPath. The zip's
                // entries must carry their own top folder named like the zip for the files to land
                // in CurrentDemoAssetPath.
                archive.ExtractToDirectory(Path.Combine(AppRootPath, DemoAssetPath));
                _logger.LogDebug($"DemoAsset {assetManifest.Id} was extracted to: {destinationPath}");
            }
            catch (Exception e)
            {
                _logger.LogError(e, $"Failed to extract demo asset {DemoRangeType} to: {destinationPath}");
                throw;
            }
        }

        private static Manifest OpenDemoAssetManifest(ZipArchive archive, JsonSerializer serializer)
        {
            // Matches the entry by file name whatever its folder in the zip. First throws when no
            // manifest entry exists.
            using var manifestStream = archive.Entries.First(e => e.Name == DemoAssetManifestFilename).Open();
            return Deserialize<Manifest>(manifestStream, serializer);
        }

        /// <summary>
        /// Disposing the readers also closes the stream that was passed in.
        /// </summary>
        private static T Deserialize<T>(Stream stream, JsonSerializer serializer)
        {
            using var streamReader = new StreamReader(stream);
            using var jsonReader = new JsonTextReader(streamReader);

            return serializer.Deserialize<T>(jsonReader);
        }

        /// <summary>
        /// Any other range type throws ArgumentOutOfRangeException, which propagates out of
        /// LoadDemoAsset.
        /// </summary>
        private string DemoRangeTypeToDemoAssetFilename(DemoRangeType demoRangeType)
        {
            switch (demoRangeType)
            {
                case DemoRangeType.Fixed:
                    return "demo_fixed_range.zip";
                case DemoRangeType.Dynamic:
                    return "demo_dynamic_range.zip";
                default:
                    throw new ArgumentOutOfRangeException(nameof(demoRangeType), demoRangeType, null);
            }
        }

        /// <summary>
        /// Acts only while enabled. Clearing Enabled runs the setter's side effects, and
        /// Initialized is reset afterwards.
        /// </summary>
        private void OnSiteDisconnected()
        {
            if (!Enabled) return;

            Enabled = false;
            Initialized = false;
        }
    }
}
