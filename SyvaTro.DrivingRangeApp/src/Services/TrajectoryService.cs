/*
 * Tracks each live ball-flight animation from its first live frame until it ends, and raises
 * events when its carry and total phases finish. Live trajectory, final stroke and bay-initialized
 * events are handled on background threads. The first live frame for an id records a local start
 * time, hands the frame to the trajectory controller and starts a fallback timer; later frames
 * only update the controller. A final stroke compares its carry and total flight times with the
 * time already elapsed locally, then schedules the carry event and after it the total event. A
 * start time's presence means an animation is running, and total completion removes it.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyvaTro.Api.Measures;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Helpers;
using SyvaTro.DrivingRangeApp.Models.Events.Bays;
using SyvaTro.DrivingRangeApp.Models.Events.Strokes;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Models.Trajectories;
using SyvaTro.DrivingRangeApp.Skia.Renderings.Animation.Trajectory;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using Units = SyvaTro.Api.Measures.Units;

namespace SyvaTro.DrivingRangeApp.Services
{
    public class TrajectoryService : ITrajectoryService
    {
        #region Private fields

        private IQuavitoEventService _eventAggregator;
        private ILogger<TrajectoryService> _logger;

        private System.Collections.Generic.List<TacSubscriptionToken> _eventTokens = new System.Collections.Generic.List<TacSubscriptionToken>();

        /// <summary>
        /// Ids that were running when a bay was initialized; live frames and final strokes for
        /// these ids are dropped from then on.
        /// </summary>
        private List<Guid> _ignoreShots { get; set; } = new List<Guid>(); // Some might be too old
        /// <summary>
        /// Final strokes waiting for their total-animation event, keyed by shot id. An entry is
        /// removed once that event is published, and without an entry neither completion event is
        /// published.
        /// </summary>
        private ConcurrentDictionary<Guid, StrokeWrapper> _listOfStrokes = new ConcurrentDictionary<Guid, StrokeWrapper>();

        /// <summary>
        /// Local clock time of the first live frame per id. An entry exists only while that
        /// animation runs, so the status queries and the fallback check all test membership here.
        /// </summary>
        private ConcurrentDictionary<Guid, DateTime> _localTrajectoryStartTimes = new ConcurrentDictionary<Guid, DateTime>();
        private ConcurrentDictionary<Guid, DateTime> _localTrajectoryEndTimes = new ConcurrentDictionary<Guid, DateTime>();
        /// <summary>
        /// Ids whose carry event has been published and whose total event has not; the total step
        /// removes the id.
        /// </summary>
        private List<Guid> _localTrajectoryCarryAnimationsCompleted = new List<Guid>();

        private TrajectoryController _trajectoryController = new TrajectoryController();

        #endregion

        #region Constructor

        /// <summary>
        /// Wires live frames, final strokes and bay resets to the handlers below, keeping each
        /// subscription token.
        /// </summary>
        public TrajectoryService(IQuavitoEventService eventAggregator, ILogger<TrajectoryService> logger)
        {
            _eventAggregator = eventAggregator;
            _logger = logger;
            _eventTokens.Add(eventAggregator
                .GetEvent<LiveTrajectoryEvent>()
                .Subscribe(UpdateLiveTrajectory, ThreadOption.BackgroundThread));
            _eventTokens.Add(eventAggregator
                .GetEvent<StrokeFinalEvent>()
                .Subscribe(OnStrokeFinal, ThreadOption.BackgroundThread));
            _eventTokens.Add(eventAggregator
                .GetEvent<BayInitializedEvent>()
                .Subscribe(OnBayInitialized, ThreadOption.BackgroundThread));
        }

        #endregion

        #region Private methods

        private void UpdateLiveTrajectory(Api.Range.Abstractions.Data.LiveTrajectory liveTrajectory)
        {
            if (liveTrajectory == null)
            {
                return;
            }

            // An empty position list is only logged; the frame still goes on to start or update
            // the animation.
            if (!liveTrajectory.PositionList.Any())
            {
                _logger.LogWarning("Received LiveTrajectory with empty position list");
            }

            if (_ignoreShots.Contains(liveTrajectory.Id))
            {
                return;
            }

            // No start time means this is the first frame seen for this id since its start time
            // was last removed.
            if (!(_localTrajectoryStartTimes.Any(x => x.Key == liveTrajectory.Id)))
            {
                var status = new TrajectoryStatus
                {
                    TrajectoryId = liveTrajectory.Id,
                    StartTime = DateTime.Now,
                };

                _localTrajectoryStartTimes.TryAdd(liveTrajectory.Id, status.StartTime);
                _trajectoryController.AddLiveTrajectory(liveTrajectory, status.StartTime, null);

                // Fallback for the case when the final trajectory is not sent by SensorServer
                Task.Factory.StartNew(async () =>
                {
                    // If nothing has ended the animation after the maximum duration,
                    // CheckTrajectoryIsFinished publishes both completion events; if it already
                    // ended, the start time is gone and the check does nothing.
                    await Task.Delay(TrajectoryConstants.LiveTrajectoryMaxAnimationDuration);
                    CheckTrajectoryIsFinished(liveTrajectory.Id);
                });

                // Subscribers hear of the new shot only after its start time and controller entry
                // exist.
                _eventAggregator.GetEvent<LiveTrajectoryNewEvent>().Publish(liveTrajectory);
            }
            else  // Old trajectory
            {
                _trajectoryController.UpdateLiveTrajectory(liveTrajectory);
            }
        }

        private void OnBayInitialized(Api.Range.Abstractions.Models.Bay bay)
        {
            // Ids still running are captured before the dictionaries are replaced, so their late
            // frames and strokes cannot start animations in the fresh state, and their pending
            // fallback checks find no start time.
            _ignoreShots = RunningLiveTrajectories;

            _localTrajectoryStartTimes = new ConcurrentDictionary<Guid, DateTime>();
            _localTrajectoryEndTimes = new ConcurrentDictionary<Guid, DateTime>();

            _listOfStrokes = new ConcurrentDictionary<Guid, StrokeWrapper>();
        }

        private void OnStrokeFinal(Models.Strokes.StrokeWrapper stroke)
        {
            if (stroke == null)
            {
                return;
            }

            if (_ignoreShots.Contains(stroke.Id))
            {
                return;
            }

            _logger.LogInformation($"OnStrokeFinal {stroke.Id}");

            // If the id is already stored, the existing stroke is kept and the new one discarded.
            _listOfStrokes.AddOrUpdate(stroke.Id, stroke, (_, existingStroke) => existingStroke);

            // No local start time means either no live frame was seen or the fallback already
            // ended the animation. Both events then fire at once, which also covers a fallback
            // that published nothing because the stroke had not arrived yet.
            if (!_localTrajectoryStartTimes.TryGetValue(stroke.Id, out var localStartTime))
            {
                PublishCarryAnimationFinishedEvent(stroke.Id);
                PublishTotalAnimationFinishedEvent(stroke.Id);
                return;
            }

            // The first ball trajectory gives the carry end and the last gives the total end, each
            // taken as the final point of a 0.1 s sampling.
            var carryPoints = stroke.SiteMeasurement.BallTrajectory.First().GetBallTrajectory((Measure<Units.Time, Units.Seconds>)0.1);
            var carryEnd = carryPoints.ToList().Last();
            var totalPoints = stroke.SiteMeasurement.BallTrajectory.Last().GetBallTrajectory((Measure<Units.Time, Units.Seconds>)0.1);
            var totalEnd = totalPoints.ToList().Last();

            var endTime = DateTime.Now;
            var localDuration = endTime - localStartTime;
            var delay = TrajectoryConstants.LiveTrajectoryAnimationDelay.TotalSeconds;
            // Remaining time = flight time + animation delay − time elapsed locally. Example: a
            // carry ending at 5 s, a delay of 1 s and 4 s elapsed give diffCarry 2 s; a total
            // ending at 7 s gives diffTotal 4 s.
            var diffCarry = (carryEnd.Time.Value + delay) - localDuration.TotalSeconds;
            var diffTotal = (totalEnd.Time.Value + delay) - localDuration.TotalSeconds;

            // Expected end times are absolute local times and lie in the past when a difference is
            // negative.
            PublishExpectedCompletionEvent(stroke, endTime + TimeSpan.FromSeconds(diffCarry), endTime + TimeSpan.FromSeconds(diffTotal));

            if (diffTotal > 0)
            {
                // Carry fires after diffCarry, then total after a further diffTotal − diffCarry.
                // Non-positive waits are skipped because Task.Delay throws on negative spans, and
                // the two events keep their order.
                Task.Factory.StartNew(async () =>
                {
                    if (diffCarry > 0)
                    {
                        await Task.Delay(TimeSpan.FromSeconds(diffCarry));
                    }
                    PublishCarryAnimationFinishedEvent(stroke.Id);

                    if (diffTotal - diffCarry > 0)
                    {
                        await Task.Delay(TimeSpan.FromSeconds(diffTotal - diffCarry));
                    }
                    PublishTotalAnimationFinishedEvent(stroke.Id);
                });
            }
            else
            {
                // The whole flight has already had time to play, so both events fire now.
                PublishCarryAnimationFinishedEvent(stroke.Id);
                PublishTotalAnimationFinishedEvent(stroke.Id);
            }

            // Runs right after scheduling, without waiting for the delayed events.
            _trajectoryController.OnFinalMeasurement(stroke.Id, stroke.SiteMeasurement.BallTrajectory, true);
        }

        private void PublishExpectedCompletionEvent(Models.Strokes.StrokeWrapper stroke, DateTime carryEndTime, DateTime totalEndTime)
        {
            var updateArgs = new LiveTrajectoryExpectedCompletionEventArgs
            {
                Stroke = stroke,
                CarryEndTime = carryEndTime,
                TotalEndTime = totalEndTime,
            };

            _eventAggregator.GetEvent<LiveTrajectoryExpectedCompletionEvent>().Publish(updateArgs);
        }

        private void PublishCarryAnimationFinishedEvent(Guid id)
        {
            // Without a stored final stroke nothing is published and the id is not marked as
            // carry-complete.
            var stroke = _listOfStrokes.FirstOrDefault(s => s.Key == id).Value;
            if (stroke == null)
            {
                return;
            }

            _eventAggregator.GetEvent<LiveTrajectoryCarryAnimationCompletedEvent>().Publish(stroke);

            _localTrajectoryCarryAnimationsCompleted.Add(stroke.Id);
        }

        private void PublishTotalAnimationFinishedEvent(Guid id)
        {
            // The start time and carry mark are cleared even when no stroke is stored, so the
            // status queries report the animation as ended either way.
            _localTrajectoryStartTimes.TryRemove(id, out _);
            _localTrajectoryCarryAnimationsCompleted.Remove(id);

            _listOfStrokes.TryGetValue(id, out var stroke);
            if (stroke == null)
            {
                return;
            }

            _eventAggregator.GetEvent<LiveTrajectoryTotalAnimationCompletedEvent>().Publish(stroke);
            // The stroke is dropped and the controller is told only after subscribers have
            // received the total event.
            _listOfStrokes.TryRemove(stroke.Id, out _);

            _trajectoryController.OnLiveTrajectoryCompleted(stroke.Id);
        }

        private void CheckTrajectoryIsFinished(Guid id)
        {
            // The start-time check makes a timer that fires after normal completion do nothing.
            if (_localTrajectoryStartTimes.ContainsKey(id))
            {
                _localTrajectoryStartTimes.TryRemove(id, out _);
                _localTrajectoryCarryAnimationsCompleted.Remove(id);

                PublishCarryAnimationFinishedEvent(id);
                PublishTotalAnimationFinishedEvent(id);
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Also true for ids never seen, since only a start time marks a running animation.
        /// </summary>
        public bool IsLiveTrajectoryTotalAnimationFinished(Guid id)
            => !_localTrajectoryStartTimes.ContainsKey(id);

        /// <summary>
        /// True only between the carry and total events; once total completion removes the start
        /// time, this returns false again.
        /// </summary>
        public bool IsLiveTrajectoryCarryAnimationFinished(Guid id)
            => _localTrajectoryCarryAnimationsCompleted.Contains(id) && _localTrajectoryStartTimes.ContainsKey(id);

        /// <summary>
        /// Reads from an array snapshot and returns default DateTime when the id has no start time.
        /// </summary>
        public DateTime GetLiveTrajectoryLocalStartTime(Guid id)
            => _localTrajectoryStartTimes.ToArray().FirstOrDefault(x => x.Key == id).Value;

        /// <summary>
        /// Returns default DateTime when the id has no entry.
        /// </summary>
        public DateTime GetLiveTrajectoryLocalEndTime(Guid id)
            => _localTrajectoryEndTimes.ToArray().FirstOrDefault(x => x.Key == id).Value;

        /// <summary>
        /// Snapshot of the ids that have a start time, that is, animations not yet completed.
        /// </summary>
        public List<Guid> RunningLiveTrajectories => _localTrajectoryStartTimes.Select(x => x.Key).ToList();

        public bool IsAnyLiveTrajectoryRunning => _localTrajectoryStartTimes.Count != 0;

        /// <summary>
        /// Rounds halves away from zero, so 12.5 becomes 13.
        /// </summary>
        public int GetCurrentDistanceOfLiveTrajectory(Guid guid) => (int)Math.Round(_trajectoryController.GetCurrentDistanceOfTrajectory(guid), MidpointRounding.AwayFromZero);

        #endregion
    }
}
