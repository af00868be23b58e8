/*
 * Serves bay data and bay membership in demo mode without a server. Bay lists and single bays are
 * read from the demo service's ApiData and split by IsDynamic according to its DemoRangeType.
 * Player joins and the active player are written into the CurrentActivity held by
 * DemoRangeClient.DemoSessionApi. AssociatePlayerWithBayAsync has to create a bay's entry before
 * SetCurrentPlayerAsync can mark anyone on it, because SetCurrentPlayerAsync only updates an entry
 * that already exists. Edits, deletes and Dispose do nothing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Activity;
using SyvaTro.DrivingRangeApp.Services;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Models.Demo.Api
{
    public class DemoBayApi : IBayApi
    {
        /// <summary>
        /// Supplies the range type that decides which bays GetBaysAsync returns, and the ApiData
        /// that every bay read comes from.
        /// </summary>
        private readonly IDemoService _demoService;
        /// <summary>
        /// Holds the demo session whose CurrentActivity bay list the player methods change, and
        /// fetches player details for new bay entries.
        /// </summary>
        private readonly DemoRangeClient _demoRangeClient;

        public DemoBayApi(IDemoService demoService, DemoRangeClient demoRangeClient)
        {
            _demoService = demoService;
            _demoRangeClient = demoRangeClient;
        }

        /// <summary>
        /// Returns a completed task without touching ApiData or the session, so the bay is left as
        /// it was.
        /// </summary>
        public Task EditBayAsync(Bay bay)
        {
            return Task.CompletedTask;
        }

        public Task DeleteBayAsync(Bay bay)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Adds the player to this bay's entry in the current activity, creating the Bays list and
        /// the entry on first use. activityId, login, cancellation and version are not used.
        /// CurrentActivity must be non-null here, unlike in SetCurrentPlayerAsync.
        /// </summary>
        public async Task AssociatePlayerWithBayAsync(Bay bay, string playerId, string activityId,
            ILogin login = null, CancellationToken cancellationToken = new CancellationToken(), string apiVersion = "1.0")
        {
            // A fresh activity may have no bay list yet, so one is created for the lookup and Add
            // below.
            if (_demoRangeClient.DemoSessionApi.CurrentActivity.Bays == null)
            {
                _demoRangeClient.DemoSessionApi.CurrentActivity.Bays = new List<ActivityBay>();
            }

            var activityBay = _demoRangeClient.DemoSessionApi.CurrentActivity.Bays.FirstOrDefault(b => b.Id == bay.Id);
            // For the first player on this bay, the entry copies the bay's Id and Name, starts its
            // clock now and begins with an empty player list.
            if (activityBay == null)
            {
                activityBay = new ActivityBay
                {
                    Id = bay.Id,
                    Name = bay.Name,
                    StartedAt = System.DateTimeOffset.Now,
                    Players = new List<ActivityBayPlayer>()
                };
                _demoRangeClient.DemoSessionApi.CurrentActivity.Bays.Add(activityBay);
            }

             // Players already listed, matched by Id, are skipped so that calling twice leaves one
             // entry per player. Player details are fetched only when the player is new.
             if (activityBay.Players.All(p => p.Id != playerId))
            {
                activityBay.Players.Add(await _demoRangeClient.GetActivityBayPlayer(playerId));
            }
        }

        /// <summary>
        /// Sets which player is active on the bay. If the current activity is null or has no entry
        /// for this bay, nothing changes. playerId is not checked against the bay's Players.
        /// </summary>
        public Task SetCurrentPlayerAsync(Bay bay, string playerId, ILogin login = null, CancellationToken cancellationToken = new CancellationToken(), string apiVersion = "1.0")
        {
            var activityBay = _demoRangeClient.DemoSessionApi.CurrentActivity?.Bays.FirstOrDefault(b => b.Id == bay.Id);
            if (activityBay != null)
            {
                activityBay.ActivePlayerId = playerId;
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Chooses the bays by range type: Fixed gives the bays whose IsDynamic is false, and
        /// Dynamic gives those where it is true. Any other DemoRangeType value throws
        /// NotImplementedException naming that value.
        /// </summary>
        public Task<List<Bay>> GetBaysAsync(CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0")
        {
            switch (_demoService.DemoRangeType)
            {
                case DemoRangeType.Fixed: return GetFixedBaysAsync(cancellationToken, apiVersion);
                case DemoRangeType.Dynamic: return GetDynamicBaysAsync(cancellationToken, apiVersion);
            }

            throw new System.NotImplementedException($"GetBaysAsync DemoRangeType {_demoService.DemoRangeType} not implemented");
        }

        /// <summary>
        /// Both filters build a new list on each call, so adding or removing items does not change
        /// ApiData.Bays.
        /// </summary>
        public Task<List<Bay>> GetFixedBaysAsync(CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0") => Task.FromResult(_demoService.ApiData.Bays.Where(b => !b.IsDynamic).ToList());

        public Task<List<Bay>> GetDynamicBaysAsync(CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0") => Task.FromResult(_demoService.ApiData.Bays.Where(b => b.IsDynamic).ToList());

        /// <summary>
        /// Looks up an exact Id across fixed and dynamic bays alike, and returns null when no bay
        /// matches.
        /// </summary>
        public Task<Bay> GetBayAsync(string bayId, CancellationToken cancellationToken = default(CancellationToken), string apiVersion = "1.0") => Task.FromResult(_demoService.ApiData.Bays.FirstOrDefault(b => b.Id == bayId));

        public void Dispose()
        {
        }
    }
}
