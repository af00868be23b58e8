/*
 * Replays a recorded Stroke as if it were arriving live, publishing events through the event
 * service in a fixed order: a launch-data stroke, a series of live trajectory frames, the full
 * stroke, then a shot-ended signal. SimulateShot is the entry point. It streams the live frames
 * with real delays between them, so its task completes only after the simulated flight time has
 * passed. Partial strokes are built as JSON measurements and deserialized into new Stroke objects.
 * A failure at any step is logged and ends the sequence without the shot-ended event.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using SyvaTro.Api.Measures.Golf.Range;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Debugging.Models.Events;
using SyvaTro.DrivingRangeApp.Debugging.Services;
using SyvaTro.DrivingRangeApp.Models.Events.Strokes;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Services
{
    public class DemoSimulateShotService : IDemoSimulateShotService
    {
        private readonly ILogger<DemoSimulateShotService> _logger;
        private readonly IQuavitoEventService _eventService;

        public DemoSimulateShotService(ILogger<DemoSimulateShotService> logger, IQuavitoEventService eventService)
        {
            _logger = logger;
            _eventService = eventService;
        }

        /// <summary>
        /// Passes onlySendLastLive as false, so every intermediate frame is streamed and the extra
        /// wait before the final measurement is skipped.
        /// </summary>
        public Task SimulateShot(Stroke stroke)
        {
            return PublishMeasurements(stroke, false, 1, false);
        }

        private async Task PublishMeasurements(Stroke stroke, bool skipLiveMeasurements = false,
            int speedFactor = 1, bool onlySendLastLive = true)
        {
            // An exception at any step stops the sequence, so later events, including
            // SimulateShotEndedEvent, are not published.
            try
            {
                PublishLaunchMeasurement(stroke);
                if (!skipLiveMeasurements)
                {
                    var measurement = stroke.SiteMeasurementRaw.ToObject<Measurement>();
                    await PublishLiveMeasurements(measurement, speedFactor, onlySendLastLive).ConfigureAwait(false);
                }
                _logger.LogTrace($"Publishing final measurements for Id {stroke.Id}");
                // When only the last live frame was sent, this waits for the span between the
                // first and last trajectory entries' actual start times, so the final stroke still
                // follows after the recorded flight duration.
                if (onlySendLastLive)
                {
                    var timeInterval = stroke.SiteMeasurement.BallTrajectory.First().TimeIntervalActual;
                    await Task.Delay(TimeSpan.FromSeconds(stroke.SiteMeasurement.BallTrajectory.Last().TimeIntervalActual[0] - timeInterval[0])).ConfigureAwait(false);
                }
                PublishFinalMeasurement(stroke);
                _eventService.GetEvent<SimulateShotEndedEvent>().Publish();
            }
            catch (Exception e)
            {
                _logger.LogError($"An error occured while publishing the measurement id: {stroke.Id} - exception: {e.Message}");
            }
        }

        private void PublishFinalMeasurement(Stroke stroke)
        {
            _eventService.GetEvent<StrokeIncomingEvent>().Publish(new StrokeMessage()
            {
                Id = Guid.NewGuid().ToString(),
                Stroke = stroke
            });
        }

        /// <summary>
        /// Publishes a stroke carrying only launch data (Kind "LaunchData", launch angle and ball
        /// speed), so listeners see it before any trajectory frame.
        /// </summary>
        private void PublishLaunchMeasurement(Stroke stroke)
        {
            _logger.LogTrace($"Publishing launch measurement for Id {stroke.Id}");
            var measurement = new Measurement()
            {
                Id = stroke.Measurement.Id,
                MessageId = stroke.Measurement.MessageId,
                Kind = "LaunchData",
                Time = stroke.Measurement.Time.DateTime,
                LaunchAngle = stroke.Measurement.LaunchAngle ?? null,
                BallSpeed = stroke.Measurement.BallSpeed ?? null
            };

            // The same JToken serves as both the raw measurement and the raw site measurement of
            // the copy.
            var measurementJToken = Newtonsoft.Json.Linq.JToken.Parse(Newtonsoft.Json.JsonConvert.SerializeObject(measurement));
            var copyOfStroke = new Stroke()
            {
                Id = stroke.Id,
                MeasurementRaw = measurementJToken,
                SiteMeasurementRaw = measurementJToken
            };
            // Round-trips the copy through JSON, so the published object is a new Stroke produced
            // by deserialization from those raw fields.
            copyOfStroke = Newtonsoft.Json.JsonConvert.DeserializeObject<Stroke>(Newtonsoft.Json.JsonConvert.SerializeObject(copyOfStroke));
            _eventService.GetEvent<StrokeIncomingEvent>().Publish(new StrokeMessage()
            {
                Id = Guid.NewGuid().ToString(),
                Stroke = copyOfStroke
            });
        }

        /// <summary>
        /// The time window comes from the first trajectory's interval, and both its Start and End
        /// must have values.
        /// </summary>
        private async Task PublishLiveMeasurements(Measurement measurement, int speedFactor, bool onlySendLastLive)
        {
            var tStart = measurement.BallTrajectory[0].TimeInterval.Start.Value;
            var tEnd = measurement.BallTrajectory[0].TimeInterval.End.Value;

            if (!onlySendLastLive)
            {
                var totalTime = tEnd - tStart;
                var flightTimeSeconds = totalTime / speedFactor;
                // Allows one frame per 10 ms of scaled flight time, with a minimum of one frame.
                var numFrames = (int)Math.Floor(flightTimeSeconds / 0.01);
                if (numFrames == 0)
                    numFrames = 1;
                // The int cast truncates the flight time to whole seconds before scaling. For
                // example, tStart 0, tEnd 5.5 and speedFactor 1 give 550 frames and 5000 / 550 = 9
                // ms per frame. A flight under one second yields 0 and falls back to 1000 ms.
                var delayTimeMs = ((int)flightTimeSeconds * 1000) / numFrames;
                if (delayTimeMs == 0)
                    delayTimeMs = 1000;

                var iteration = 1;
                // Each pass widens the published window to delayTimeMs * iteration milliseconds.
                // The 150-pass cap bounds the loop, so with 9 ms frames it stops after 1.35 s of
                // window.
                while (delayTimeMs * iteration * 0.001 < tEnd)
                {
                    if (iteration > 150)
                        break;

                    // A failing frame is skipped silently, and the finally still advances
                    // iteration, so a repeated error cannot stall the loop.
                    try
                    {
                        // The sample count grows by one for each 100 ms of window. Small early
                        // values are raised to 4 in CreateAndPublishLive.
                        var steps = (int)((delayTimeMs * iteration - tStart) * 0.001 / 0.1);
                        var timeInterval = new SyvaTro.Api.Measures.Interval<SyvaTro.Api.Measures.Units.Time, SyvaTro.Api.Measures.Units.Seconds>(tStart, delayTimeMs * iteration * 0.001);
                        CreateAndPublishLive(measurement, steps, timeInterval);
                        await Task.Delay(delayTimeMs).ConfigureAwait(false);
                    }
                    catch { } finally { iteration++; }
                }
            }

            try
            {
                // Always publishes one frame covering the whole interval, for example 55 samples
                // for 5.5 s, so listeners end with the full trajectory even if intermediate frames
                // failed.
                var steps = (int)((tEnd - tStart) / 0.1);
                var timeInterval = new SyvaTro.Api.Measures.Interval<SyvaTro.Api.Measures.Units.Time, SyvaTro.Api.Measures.Units.Seconds>(tStart, tEnd);
                CreateAndPublishLive(measurement, steps, timeInterval);
            }
            catch (Exception e)
            {
                _logger.LogError(e.ToString());
            }
        }

        private void CreateAndPublishLive(IMeasurement measurement, int steps, SyvaTro.Api.Measures.Interval<SyvaTro.Api.Measures.Units.Time, SyvaTro.Api.Measures.Units.Seconds> timeInterval)
        {
            // Enforces a minimum of four samples per frame.
            if (steps <= 3)
                steps = 4;

            // Samples the first trajectory over the interval and copies time, data and position
            // into the live position type. ToArray materializes the samples before publishing.
            var spinnedData = measurement.BallTrajectory[0].GetBallTrajectory(timeInterval, steps).Select(t => new LiveBallPositionWithSpin()
            {
                Time = t.Time,
                Data = t.Data,
                Position = t.Position
            });

            var live = new LiveTrajectory
            {
                Id = measurement.Id.Value,
                PositionList = spinnedData.ToArray()
            };

            _eventService.GetEvent<LiveTrajectoryEvent>().Publish(live);
        }

        /// <summary>
        /// Publishes an apex-only stroke (Kind "Apex" with MaxHeight), using the same JSON copy
        /// pattern as the launch measurement.
        /// </summary>
        private void PublishApexMeasurement(IMeasurement measurement)
        {
            _logger.LogTrace($"Publishing apex measurement for Id {measurement.Id}");
            var jmeasurement = Newtonsoft.Json.Linq.JToken.Parse(Newtonsoft.Json.JsonConvert.SerializeObject(new Measurement()
            {
                Id = measurement.Id,
                MessageId = measurement.MessageId,
                Kind = "Apex",
                Time = measurement.Time,
                MaxHeight = measurement.MaxHeight
            }));
            var stroke = new Stroke()
            {
                Id = measurement.Id.Value,
                MeasurementRaw = jmeasurement,
                SiteMeasurementRaw = jmeasurement
            };
            stroke = Newtonsoft.Json.JsonConvert.DeserializeObject<Stroke>(Newtonsoft.Json.JsonConvert.SerializeObject(stroke));
            _eventService.GetEvent<StrokeIncomingEvent>().Publish(new StrokeMessage()
            {
                Id = Guid.NewGuid().ToString(),
                Stroke = stroke
            });
        }
    }
}
