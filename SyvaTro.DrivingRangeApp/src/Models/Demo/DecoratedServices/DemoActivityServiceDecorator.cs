/*
 * Wraps the app's activity service so that, whenever the demo service reports demo mode, callers
 * get locally built sample data instead of server calls, and otherwise every call is forwarded
 * unchanged. Each public member checks IDemoService.Enabled on every call, so switching demo mode
 * on or off takes effect at the next call with no reset. In demo mode the activity list is
 * generated fresh on each request, strokes come from the demo service and are cached for the life
 * of this object, deletes are ignored, downloads yield an empty stream and site lookups return one
 * fixed demo site. PlayerId feeds the generated activities, so demo records always carry the demo
 * player id.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Activity;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Debugging.Services;
using SyvaTro.DrivingRangeApp.Models.Activity;
using SyvaTro.DrivingRangeApp.Repositories.Interfaces;
using SyvaTro.DrivingRangeApp.Services;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using IActivityService = SyvaTro.DrivingRangeApp.Services.Interfaces.IActivityService;
using MvvmCross;

namespace SyvaTro.DrivingRangeApp.Models.Demo.DecoratedServices
{
    using Activity = SyvaTro.Api.Range.Abstractions.Models.Activity.Activity;

    public class DemoActivityServiceDecorator : IActivityService
    {
        /// <summary>
        /// Player id reported by PlayerId in demo mode, also used as ReportLink in the practice and
        /// shot analysis sample data.
        /// </summary>
        private const string DemoPlayer = "DemoPlayer";
        /// <summary>
        /// Static, so it is shared across instances; it draws the stroke counts of the generated
        /// practice and shot analysis activities.
        /// </summary>
        private static readonly Random Random = new Random();

        /// <summary>
        /// Built by this class itself rather than injected; every call made while demo mode is off
        /// is forwarded to this instance.
        /// </summary>
        private readonly ActivityService _decoratedService;
        private readonly IDemoService _demoService;

        /// <summary>
        /// Filled on the first demo GetStrokesAsync call and handed back for every later demo call,
        /// whatever activity is passed; nothing in this class resets it.
        /// </summary>
        private List<Stroke>? _patchedStrokes;

        public string? PlayerId
        {
            get
            {
                // Read on each access, so the id follows the current demo state rather than the
                // state at construction.
                if (_demoService.Enabled)
                    return DemoPlayer;
                return _decoratedService.PlayerId;
            }
        }

        public DemoActivityServiceDecorator(IProfileService profileService)
        {
            _decoratedService = new ActivityService(profileService);
            // IDemoService has to be resolvable from the MvvmCross container by the time this
            // constructor runs, and the instance resolved here is kept for the object's lifetime.
            _demoService = Mvx.IoCProvider.Resolve<IDemoService>();
        }

        /// <summary>
        /// Builds five sample activities (three games, one practice, one shot analysis), plus a
        /// sixth when debug settings are on, all at the demo facility with the same single-player
        /// list and the current time. The game activities share one leaderboard in which the demo
        /// player is the only entry and the winner.
        /// </summary>
        private async Task<PaginatedResponse<Activity>> GetDummyActivities()
        {
            var activities = new List<Activity>();

            var gameActivityData = new ActivityDataGameMessage()
            {
                LeaderBoard = new[]
                {
                    new ActivityDataLeaderBoard()
                    {
                        Player = new ActivityDataPlayer() {Id = PlayerId},
                        Winner = true
                    },
                }
            };

            // Serialized once and reused by the three game activities below, so all three point at
            // the same JToken instance.
            var gameActivityDataJToken = JToken.FromObject(gameActivityData);

            var players = new List<ActivityPlayer>
            {
                new ActivityPlayer
                {
                    Id = PlayerId,
                    Name = _demoService.Profile.Nickname
                }
            };

            var bullsEyeActivity = new Activity
            {
                Id = Guid.NewGuid().ToString(),
                Type = "urn:syvatro:dr:bulls-eye:",
                CreatedAt = new DateTimeOffset(DateTime.Now),
                Kind = "Game",
                ActivityData = gameActivityDataJToken,
                Players = players,
                Facility = new ActivityFacility
                {
                    Name = "Demo Facility"
                }
            };
            activities.Add(bullsEyeActivity);

            var hitItActivity = new Activity
            {
                Id = Guid.NewGuid().ToString(),
                Type = "urn:syvatro:dr:hit-it:",
                CreatedAt = new DateTimeOffset(DateTime.Now),
                Kind = "Game",
                ActivityData = gameActivityDataJToken,
                Players = players,
                Facility = new ActivityFacility
                {
                    Name = "Demo Facility"
                }
            };
            activities.Add(hitItActivity);

            var ctfActivity = new Activity
            {
                Id = Guid.NewGuid().ToString(),
                Type = "urn:syvatro:dr:capture-the-flag:",
                CreatedAt = new DateTimeOffset(DateTime.Now),
                Kind = "Game",
                ActivityData = gameActivityDataJToken,
                Players = players,
                Facility = new ActivityFacility
                {
                    Name = "Demo Facility"
                }
            };
            activities.Add(ctfActivity);

            var practiceActivityData = new ActivityDataPracticeMessage()
            {
                NumberOfStrokes = Random.Next(10, 50),
                ReportLink = DemoPlayer
            };

            var practiceActivityDataJToken = JToken.FromObject(practiceActivityData);

            var practiceActivity = new Activity
            {
                Id = Guid.NewGuid().ToString(),
                Type = "urn:syvatro:dr:practice:",
                CreatedAt = new DateTimeOffset(DateTime.Now),
                Kind = "Practice",
                ActivityData = practiceActivityDataJToken,
                Players = players,
                Facility = new ActivityFacility
                {
                    Name = "Demo Facility"
                }
            };
            activities.Add(practiceActivity);

            var shotAnalysisActivityData = new ActivityDataPracticeMessage()
            {
                NumberOfStrokes = Random.Next(10, 50),
                ReportLink = DemoPlayer
            };
            var shotAnalysisActivityDataJToken = JToken.FromObject(shotAnalysisActivityData);

            var shotAnalysisActivity = new Activity
            {
                Id = Guid.NewGuid().ToString(),
                Type = "drShotAnalysis", //hardcoded typeId
                CreatedAt = new DateTimeOffset(DateTime.Now),
                Kind = "dynamic-report",
                ActivityData = shotAnalysisActivityDataJToken,
                Players = players,
                Facility = new ActivityFacility
                {
                    Name = "Demo Facility"
                }
            };
            activities.Add(shotAnalysisActivity);

            // Resolved on every call, so toggling the debug setting changes which activities the
            // next request returns.
            bool shouldShowDebugActivities = Mvx.IoCProvider.Resolve<IDebugSettingsService>().IsDebugEnabled;

            if (shouldShowDebugActivities)
            {
                // Two-entry leaderboard: the demo player in position 1 as winner with 9001, a
                // second player in position 2 with 3000.
                var debugGameActivityData = new ActivityDataGameMessage()
                {
                    LeaderBoard = new[]
                    {
                        new ActivityDataLeaderBoard()
                        {
                            Player = new ActivityDataPlayer(){Id = PlayerId, Nickname = "Vegeta", Color = Colors.ButtonRed},
                            Winner = true,
                            Value1 = 9001,
                            Position="1"
                        },
                        new ActivityDataLeaderBoard()
                        {
                            Player = new ActivityDataPlayer{Id = "123", Nickname = "Goku", Color = Colors.PremiumBallColor},
                            Value1 = 3000,
                            Position="2"
                        }
                    },

                    IsTotalGame = false,
                    SiteConfigurationId = "2cf51615-734a-48a9-bf6a-b114e9620d6b",
                    ActivityType = ActivityTypeId.TypeIdWithRevision("urn:syvatro:dr:bulls-eye:")
                };
                var debugGameActivityDataJToken = JToken.FromObject(debugGameActivityData);

                // Unlike the other samples, this one carries a site id and one bay whose active
                // player is the demo player; its site id matches the id GetCloudSite returns in
                // demo mode.
                var debugBullsEyeActivity = new Activity
                {
                    Id = Guid.NewGuid().ToString(),
                    Type = "urn:syvatro:dr:bulls-eye:",
                    CreatedAt = new DateTimeOffset(DateTime.Now),
                    Kind = "DEMO",
                    ActivityData = debugGameActivityDataJToken,
                    Players = players,
                    SiteId = "2cf51615-734a-48a9-bf6a-b114e9620d6b",
                    Bays = new List<ActivityBay>()
                    {
                        new ActivityBay()
                        {
                            Id = "744158e1-a754-4c18-8173-7c1ef43e9d1b",
                            ActivePlayerId = PlayerId
                        }
                    },
                    Facility = new ActivityFacility
                    {
                        Name = "Demo Facility"
                    }
                };
                activities.Add(debugBullsEyeActivity);
            }

            // Items gets a fresh copy of the local list; only Items is set here, no other paging
            // fields.
            var patchedActivities = new PaginatedResponse<Activity>
            {
                Items = new List<Activity>(activities)
            };

            // Waits 300 ms before returning, so the demo list arrives after a short delay rather
            // than at once.
            await Task.Delay(300);
            return patchedActivities;
        }

        public Task<PaginatedResponse<Activity>> GetActivitiesAsync(int pageSize = 50, int page = 1, string[]? kindFilter = null,
            string[]? typeFilter = null, bool includeDeleted = false,
            CancellationToken cancellationToken = default)
        {
            // In demo mode the page size, page, kind and type filters, includeDeleted and the
            // cancellation token are all ignored; the same sample set comes back for every page.
            if (!_demoService.Enabled)
            {
                return _decoratedService.GetActivitiesAsync(pageSize, page, kindFilter, typeFilter, includeDeleted, cancellationToken);
            }

            return GetDummyActivities();
        }

        public Task<List<Stroke>?> GetStrokesAsync(Activity activity, CancellationToken cancellationToken = default)
        {
            if (_demoService.Enabled)
            {
                if (_patchedStrokes == null)
                {
                    // Only the first player is passed on; with no players, or a null player list,
                    // the demo service is called with a null bay player.
                    var player = activity.Players?.FirstOrDefault();
                    ActivityBayPlayer? bayPlayer = null;

                    if (player != null)
                    {
                        bayPlayer = new ActivityBayPlayer()
                        {
                            Id = player.Id,
                            Nickname = player.Nickname
                        };
                    }

                    _patchedStrokes = _demoService.GetPatchedStrokes(bayPlayer, null, null);
                }

                // The cast fits the cached list to the nullable result type; callers receive the
                // same list instance each time.
                return Task.FromResult((List<Stroke>?)_patchedStrokes);
            }

            return _decoratedService.GetStrokesAsync(activity, cancellationToken);
        }

        public Task<List<ActivityMessage>?> GetMessagesAsync(Activity activity, CancellationToken cancellationToken = default)
        {
            if (!_demoService.Enabled)
            {
                return _decoratedService.GetMessagesAsync(activity, cancellationToken);
            }

            // Demo activities have no messages: callers get a new empty list, not null.
            return Task.FromResult((List<ActivityMessage>?)new List<ActivityMessage>());
        }

        public Task DeleteActivityAsync(Activity activity, CancellationToken cancellationToken = default)
        {
            if (!_demoService.Enabled)
            {
                return _decoratedService.DeleteActivityAsync(activity, cancellationToken);
            }

            // Demo deletes do nothing; the next generated list contains the full sample set again.
            return Task.CompletedTask;
        }

        public Task<Stream> DownloadAssetAsync(Activity activity, string type, CancellationToken cancellationToken = default)
        {
            if (!_demoService.Enabled)
            {
                return _decoratedService.DownloadAssetAsync(activity, type, cancellationToken);
            }

            // Stream.Null reads as empty, so demo callers receive zero bytes for any asset type.
            return Task.FromResult(Stream.Null);
        }

        /// <summary>
        /// Same demo behaviour as the activity-based overload above, keyed by site id instead.
        /// </summary>
        public Task<Stream> DownloadAssetAsync(string siteId, string type, CancellationToken cancellationToken = default)
        {
            if (!_demoService.Enabled)
            {
                return _decoratedService.DownloadAssetAsync(siteId, type, cancellationToken);
            }

            return Task.FromResult(Stream.Null);
        }

        public Task<CloudSite?> GetCloudSite(string siteId, CancellationToken cancellationToken = default)
        {
            if (!_demoService.Enabled)
            {
                return _decoratedService.GetCloudSite(siteId, cancellationToken);
            }

            // Any siteId yields this same demo site, named from the demo service's facility name.
            return Task.FromResult<CloudSite?>(new CloudSite()
            {
                Id = "2cf51615-734a-48a9-bf6a-b114e9620d6b",
                Name = _demoService.FacilityName
            });
        }
    }
}
