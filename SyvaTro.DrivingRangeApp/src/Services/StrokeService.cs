/*
 * Keeps the current session's strokes in memory, newest first, and tracks the latest stroke.
 * Events from the event service drive every change on a background thread: incoming final strokes
 * are numbered and put at the front, deletions remove one entry, and ended sessions or activities
 * clear everything. A resumed session downloads its strokes with retry and timeout, then rebuilds
 * the list through ReloadStrokes, which wraps each raw stroke with its bay, target, club and guest
 * flag. Flagging a stroke logs the latest stroke and, when an activity is running, sends it to the
 * site as a debug message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using MvvmCross;
using Newtonsoft.Json.Linq;
using Polly;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Activity;
using SyvaTro.Api.Range.Abstractions.Models.Activity.Events;
using SyvaTro.Api.Range.Abstractions.Models.Equipment;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Debugging.Models.Events;
using SyvaTro.DrivingRangeApp.Mappers;
using SyvaTro.DrivingRangeApp.Models.Events.Activity;
using SyvaTro.DrivingRangeApp.Models.Events.Session;
using SyvaTro.DrivingRangeApp.Models.Events.Strokes;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Repositories.Interfaces;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Services
{
	public class StrokeService : BaseService, IStrokeService
	{
		private readonly ILogger<StrokeService> _logger;
		/// <summary>
		/// Resolved from the MvvmCross container on first use, so the repository is looked up only
		/// when a stroke with a club is wrapped.
		/// </summary>
		private readonly Lazy<IBagRepository> _bagRepository = new Lazy<IBagRepository>(() => Mvx.IoCProvider.Resolve<IBagRepository>());
		private readonly IQuavitoEventService _eventService;
		private readonly ISiteService _siteService;
		private readonly ISessionService _sessionService;
		private readonly ISettingsService _settingsService;
		private readonly ITrajectoryService _trajectoryService;
		private readonly IDemoService _demoService;

		/// <summary>
		/// The newest stroke sits at index 0, and numbering of incoming strokes reads that first
		/// entry, so this order must hold.
		/// </summary>
		private List<StrokeWrapper> _listOfStrokes;

		public StrokeWrapper LastStroke { get; private set; }

		/// <summary>
		/// Builds a new list on every read and leaves out null entries and strokes whose Id has a
		/// live trajectory running, so callers get a snapshot that later changes do not touch.
		/// </summary>
		public IReadOnlyList<StrokeWrapper> ListOfStrokes =>
            _listOfStrokes.Where(x => x != null && _trajectoryService.RunningLiveTrajectories.Contains(x.Id) == false)
                           .ToList();

		public StrokeService(
			ILogger<StrokeService> logger,
			IQuavitoEventService eventService,
			ISiteService siteService,
			ISessionService sessionService,
			ISettingsService settingsService,
			ITrajectoryService trajectoryService,
			IDemoService demoService)
		{
			_logger = logger;
			_settingsService = settingsService;
			_eventService = eventService;
			_siteService = siteService;
			_sessionService = sessionService;
			_trajectoryService = trajectoryService;
			_demoService = demoService;
			_listOfStrokes = new List<StrokeWrapper>();

			// Every handler runs in the background, and the session-end and activity-end events
			// share the same clearing logic.
			_eventService.GetEvent<StrokeIncomingEvent>().Subscribe(OnStrokeIncoming, ThreadOption.Background);
			_eventService.GetEvent<StrokeDeletingEvent>().Subscribe(OnStrokeDeleting, ThreadOption.Background);
			_eventService.GetEvent<SessionEndedEvent>().Subscribe(OnSessionEnded, ThreadOption.Background);
			_eventService.GetEvent<SessionResumedEvent>().Subscribe(async activity => await OnSessionResumed(activity), ThreadOption.Background);
			_eventService.GetEvent<ActivityEndedEvent>().Subscribe(OnSessionEnded, ThreadOption.Background);
			_eventService.GetEvent<FlagStrokeEvent>().Subscribe(async () => await OnFlagStroke(), ThreadOption.Background);
		}

		public void ReloadStrokes(List<Stroke> strokes)
		{
			// A null list clears LastStroke and still publishes the reload event so that listeners
			// refresh.
			if (strokes == null)
			{
				LastStroke = null;
				_eventService.GetEvent<StrokesReloadedEvent>().Publish();
				return;
			}

			_listOfStrokes = new List<StrokeWrapper>();

			// Sorts the newest measurement first; strokes with no measurement time sort last.
			strokes = strokes.OrderByDescending(x => x.Measurement?.Time).ToList();

			foreach (var stroke in strokes)
			{
				var bay = _siteService.Bays?.FirstOrDefault(b => b.Id == stroke.BayId);
				var target = string.IsNullOrWhiteSpace(stroke.TargetId)
					? null
					: _siteService.Targets?.FirstOrDefault(t => t.Id == stroke.TargetId);
				MyBagClub club = string.IsNullOrWhiteSpace(stroke.Club)
					? null
					: _bagRepository.Value.GetClubFromLastBag(stroke.Club);

				// A stroke counts as a guest stroke when its player differs from the current
				// session's player; a stroke with no player is not a guest stroke.
				var isGuest = false;

				if (stroke.Player != null)
					isGuest = _sessionService.CurrentSession.PlayerId != stroke.Player.Id;

				// Numbers count down from the total. With three strokes, the newest gets 3 - 0 =
				// 3, the next 3 - 1 = 2 and the oldest 1, which matches the count-up numbering of
				// incoming strokes.
				_listOfStrokes.Add(new StrokeWrapper(false, null, stroke, strokes.Count - _listOfStrokes.Count, bay, target,
					ClubMapper.ToClub(club), isGuest));
			}

			LastStroke = _listOfStrokes.FirstOrDefault();
			_eventService.GetEvent<StrokesReloadedEvent>().Publish();
		}

		private void OnStrokeIncoming(StrokeMessage strokeMsg)
		{
			var stroke = strokeMsg.Stroke;

			// Ignores a null stroke and a stroke that carries neither measurement.
			if (stroke?.Measurement == null && stroke?.SiteMeasurement == null)
				return;

			// Handles only launch data from the device measurement or a final site measurement;
			// any other kind falls through with no effect.
			if ((stroke.Measurement != null && stroke.Measurement.Kind == "LaunchData") ||
			    (stroke.SiteMeasurement != null && stroke.SiteMeasurement.Kind == "Measurement"))
			{
				var bay = _siteService.Bays?.FirstOrDefault(b => b.Id == stroke.BayId);
				var target = string.IsNullOrWhiteSpace(stroke.TargetId)
					? null
					: _siteService.Targets?.FirstOrDefault(t => t.Id == stroke.TargetId);
				var club = string.IsNullOrWhiteSpace(stroke.Club)
					? null
					: _bagRepository.Value.GetClubFromLastBag(stroke.Club);
				var serialNumber = 1;
				// Continues from the newest stroke's number: if that is 7, the new stroke gets 8.
				// On an empty list the null-propagated sum is null, so the 1 set above stays.
				serialNumber = _listOfStrokes.FirstOrDefault()?.StrokeNumber + 1 ?? serialNumber;
				var isGuest = false;

				// The guest check is skipped in demo mode, so demo strokes are never marked as
				// guest strokes.
				if (stroke.Player != null && !_demoService.Enabled)
					isGuest = _sessionService.CurrentSession.PlayerId != stroke.Player.Id;

				var strokeWrapper = new StrokeWrapper(_settingsService.Normalized, strokeMsg.Id, stroke, serialNumber, bay, target,
                    ClubMapper.ToClub(club), isGuest);
				
				// LastStroke follows every accepted stroke, while only final ones enter the list
				// below.
				LastStroke = strokeWrapper;

				if (stroke.Measurement != null && stroke.SiteMeasurement.Kind == "LaunchData")
				{
					_eventService.GetEvent<StrokeLaunchEvent>().Publish(strokeWrapper);
				}
				else if (stroke.SiteMeasurement != null && stroke.SiteMeasurement.Kind == "Measurement")
				{
					// Inserting at the front keeps the list newest first before listeners of the
					// final event read it.
					_listOfStrokes.Insert(0, strokeWrapper);
					_eventService.GetEvent<StrokeFinalEvent>().Publish(strokeWrapper);
				}
			}
		}

		private void OnStrokeDeleting(StrokeWrapper stroke)
		{
			// Removes the entry, clears LastStroke only if it is the same stroke, then announces
			// the deletion by its Id.
			_listOfStrokes.Remove(stroke);

			if (stroke == LastStroke)
				LastStroke = null;

			_eventService.GetEvent<StrokeDeletedEvent>().Publish(stroke.Id);
		}

		private void OnSessionEnded()
		{
			_listOfStrokes.Clear();
			LastStroke = null;
		}

		/// <summary>
		/// Lets ActivityEndedEvent reuse the session-end clearing; the event arguments are ignored.
		/// </summary>
		private void OnSessionEnded(ActivityEndedEventArgs args) => OnSessionEnded();

		private async Task OnSessionResumed(Activity activity)
		{
			if (activity == null)
				return;
			try
			{
				// The retry policy wraps the 30-second timeout, so each download attempt gets its
				// own timeout rather than one limit across all retries; the timeout cancels
				// through the token passed to DownloadStrokes.
				var timeoutPolicy = Policy.TimeoutAsync(30);
				var strokes = await Policy.WrapAsync(DefaultRetryPolicy, timeoutPolicy)
					.ExecuteAsync(ct => _sessionService.DownloadStrokes(activity, ct), CancellationToken.None).ConfigureAwait(false);
				ReloadStrokes(strokes);
			}
			catch (Exception e)
			{
				// A failure that remains after the retries is logged and not rethrown, and the
				// existing list stays as it was.
				_logger.LogError(e, $"Exception while downloading strokes for activity {activity.Id}");
			}
		}

		private async Task OnFlagStroke()
		{
			if (LastStroke == null)
				return;

			// Takes the kind from the device measurement when there is one, otherwise from the
			// site measurement.
			var measurementKind = LastStroke?.Measurement != null
				? LastStroke.Measurement.Kind
				: LastStroke.SiteMeasurement.Kind;

			_logger.LogInformation($"Remember to debug this stroke: {LastStroke.Id} of kind: {measurementKind} made by player: {LastStroke.Stroke.Player?.Name} ({LastStroke.Stroke.Player?.Id}) with session: {LastStroke.Stroke.SessionId} on bay: {LastStroke.Stroke.BayName} ({LastStroke.Stroke.BayId})");

			if (_sessionService.CurrentActivity == null)
			{
				return;
			}

			var activity = _sessionService.CurrentActivity;
			if (activity != null)
			{
				// The payload carries the flagged stroke together with its activity, player, bay
				// and site details. IsAnonymous is true when the stroke's player matches any guest
				// session's player.
				var message = new ActivityMessage
				{
					Type = "DebugStroke",
					Payload = JObject.FromObject(new DebugStroke
					{
						StrokeId = LastStroke.Id.ToString(),
						ActivityId = _sessionService.CurrentActivity.Id,
						ActivityKind = _sessionService.CurrentActivity.Kind,
						ActivityType = _sessionService.CurrentActivity.Type,
						MeasurementKind = measurementKind,
						EventId = LastStroke.EventId,
						MeasurementTime = LastStroke.Stroke.Measurement.Time,
						PlayerId = LastStroke.Stroke.Player?.Id,
						PlayerName = LastStroke.Stroke.Player?.Name,
						IsAnonymous =
							_sessionService.GuestSessions.Any(gs => gs.PlayerId == LastStroke.Stroke.Player?.Id),
						SessionId = LastStroke.Stroke.SessionId,
						BayId = LastStroke.Bay?.Id,
						BayName = LastStroke.Bay?.Name,
						IsDynamicBay = LastStroke.Bay?.IsDynamic ?? false,
						SiteServerName = _siteService.SiteInfo?.DisplayName,
						SiteServerId = _siteService.SiteInfo?.Id,
						SiteServerUrl = _settingsService.SiteBaseUrl.ToString()
					})
				};
				
				await _siteService.RangeClient.ActivityApi.SendActivityMessageAsync(activity, message, persistToEventLog: true);
			}
		}

		/// <summary>
		/// Shape of the debug payload; JObject.FromObject turns each public property into a JSON
		/// field of the same name.
		/// </summary>
		public class DebugStroke
		{
			public string StrokeId { get; set; }
			public string ActivityId { get; set; }
			public string ActivityKind { get; set; }
			public string ActivityType { get; set; }
			public string EventId { get; set; }
			public string MeasurementKind { get; set; }
			public DateTimeOffset MeasurementTime { get; set; }
			public string PlayerName { get; set; }
			public string PlayerId { get; set; }
			public bool IsAnonymous { get; set; }
			public string SessionId { get; set; }
			public string BayId { get; set; }
			public string BayName { get; set; }
			public bool IsDynamicBay { get; set; }
			public string SiteServerName { get; set; }
			public string SiteServerId { get; set; }
			public string SiteServerUrl { get; set; }
		}
	}
}
