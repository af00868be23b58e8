/*
 * Counts render-loop frames both in total and per rendering name, keeps the list of registered
 * renderings, and can estimate dropped frames from frame timestamps. Update is called per
 * rendering on each tick, with isNextFrame marking the start of a new frame. Print builds a
 * summary for the logger: OnPause logs it before clearing the since-reset counters, and every
 * 1000th frame since reset logs it as critical. UpdateFrameTimes turns the timing statistics on
 * and records one dropped-frame estimate per frame timestamp.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using SyvaTro.DrivingRangeApp.Skia.Interfaces;

namespace SyvaTro.DrivingRangeApp.Skia.Helper
{
    public class UpdateLoopDiagnostics
    {
        /// <summary>
        /// devices refresh rate in ms
        /// </summary>
        public float DeviceRefreshRateInMs { get; set; } = 16.9f;
        /// <summary>
        /// Counts only calls where isNextFrame is true and is never reset.
        /// </summary>
        public int AllFrames { get; private set; }
        public int FramesSinceLastReset { get; private set; }

        /// <summary>
        /// The per-rendering counts rise on every Update call, whether or not it starts a new
        /// frame, so they can exceed the frame counts. The total map is never cleared, while the
        /// since-reset map is replaced on pause.
        /// </summary>
        public Dictionary<string, int> FramesTotalByRendering { get; private set; }
        public Dictionary<string, int> FramesSinceLastResetByRendering { get; private set; }

        public List<ISkiaRendering> RegisteredRenderings { get; private set; } = new List<ISkiaRendering>();

        public bool UseTimeStats { get; set; }

        private ILogger _logger;

        public UpdateLoopDiagnostics(ILogger logger)
        {
            _logger = logger;
            FramesTotalByRendering = new Dictionary<string, int>();
            FramesSinceLastResetByRendering = new Dictionary<string, int>();
        }

        /// <summary>
        /// Keyed by frame timestamp in nanoseconds, holding the estimated dropped count for each.
        /// It is null until UpdateFrameTimes runs and is set back to null on pause.
        /// </summary>
        private ConcurrentDictionary<long, int> _droppedFrames = null;

        public void OnPause()
        {
            // Printing comes first so that the report covers the period being closed, before its
            // counters are cleared.
            Print(false, $"OnPause");
            FramesSinceLastReset = 0;
            FramesSinceLastResetByRendering = new Dictionary<string, int>();
            _droppedFrames = null;
        }

        public void Update(string rendering, bool isNextFrame)
        {
            if (isNextFrame)
                AllFrames++;
            if (isNextFrame)
                FramesSinceLastReset++;

            if (FramesTotalByRendering.ContainsKey(rendering))
            {
                var v = FramesTotalByRendering[rendering];
                v++;
                FramesTotalByRendering[rendering] = v;
            }
            else
            {
                FramesTotalByRendering.Add(rendering, 1);
            }

            if (FramesSinceLastResetByRendering.ContainsKey(rendering))
            {
                var v = FramesSinceLastResetByRendering[rendering];
                v++;
                FramesSinceLastResetByRendering[rendering] = v;
            }
            else
            {
                FramesSinceLastResetByRendering.Add(rendering, 1);
            }

            // At 1000, 2000 and so on frames without a pause, a critical report is logged. This
            // repeats every 1000 frames until OnPause resets the count.
            if (isNextFrame && FramesSinceLastReset % 1000 == 0)
            {
                Print(true, $"WARNING!!!! Render loop still running");
            }
        }

        private void Print(bool isCritical = false, string info = "")
        {
            var output = !string.IsNullOrWhiteSpace(info) ? $"\n{info}\n" : "\n";
            // The refresh-rate line is left out when the rate is set to zero or close to it.
            if (DeviceRefreshRateInMs > 0.01f)
                output += $"System info: [DeviceRefreshRate:{DeviceRefreshRateInMs:F1}ms]" + "\n";

            // Below 20 frames only a short report is written: the frame count and the renderings.
            // From 20 frames on, the totals, the per-rendering counts and the statistics are
            // included.
            if (FramesSinceLastReset < 20)
            {
                output += $"Update renderings took [{FramesSinceLastReset}] frame(s)\n";
                output += PrintCurrentRegisteredRenderings();
            }
            else
            {
                output += $"Total frames rendered: {AllFrames}" +
                          $"\nFrames since last reset: {FramesSinceLastReset}" + "\n"
                          + PrintFramesSinceLastResetByRendering() + "\n"
                          + PrintCurrentRegisteredRenderings() + "\n"
                          + PrintPerformanceStatistics();
            }

            if (isCritical)
            {
                _logger.LogCritical(output);
            }
            else
            {
                _logger.LogInformation(output);
            }
        }

        private string PrintFramesSinceLastResetByRendering()
        {
            var output = "Frames since last reset for active renderings:";
            foreach (var pair in FramesSinceLastResetByRendering)
            {
                output += $"\n\t {pair.Key}: {pair.Value}";
            }

            return output;
        }

        private string PrintCurrentRegisteredRenderings()
        {
            var output = $"Current registered renderings ({RegisteredRenderings?.Count}):";
            foreach (var r in RegisteredRenderings)
            {
                output += $"\n\t {r.DebugName} - Visibility: {r.IsVisible}";
            }

            return output;
        }

        private string PrintPerformanceStatistics()
        {
            var output = "";
            if (UseTimeStats)
            {
                output = $"Performance statistics: \n";
                // At least two timestamps are needed to measure a time span.
                if (_droppedFrames == null || _droppedFrames.Count < 2)
                {
                    output += $"exit: duration to short";
                    return output;
                }

                var keys = _droppedFrames.Select(x => x.Key).OrderBy(y => y).ToList();
                var dropped = _droppedFrames.OrderBy(x => x.Key).Select(x => x.Value).ToList();
                var dropped_avg = dropped.Average();

                var start = keys.First();
                var end = keys.Last();
                // Nanoseconds become whole milliseconds through integer division. For example, a
                // span of 2,500,900,000 ns becomes 2500 ms.
                var duration = (end - start) / 1000000;
                
                // Frame time uses float division, e.g. 2500 ms over 150 frames gives 16.7 and then
                // 60.0 fps.
                output += $"last render duration: {duration}ms @{1000 / (duration / (float)FramesSinceLastReset):F1}fps \n";
                output += $"skipped frames avg: {dropped_avg}";
            }

            return output;
        }

        public void Add(ISkiaRendering rendering)
        {
            _logger.LogTrace($"SkiaRenderLoopController added {rendering.DebugName}[{rendering.GetHashCode()}] to render loop");
            // A duplicate is only warned about and is still added. List.Remove later takes out one
            // occurrence per call, so a rendering added twice needs two removals.
            if (RegisteredRenderings.Any(x => x == rendering))
            {
                _logger.LogWarning($"{rendering} has already been added");
            }

            RegisteredRenderings.Add(rendering);
        }

        public void Remove(ISkiaRendering rendering)
        {
            _logger.LogTrace($"SkiaRenderLoopController removed {rendering.DebugName}[{rendering.GetHashCode()}] from render loop");
            RegisteredRenderings.Remove(rendering);
        }

        public void UpdateFrameTimes(TimeStats stats)
        {
            UseTimeStats = true;
            // The first call only creates the store and returns, so its timestamps are not
            // recorded.
            if (_droppedFrames == null)
            {
                _droppedFrames = new ConcurrentDictionary<long, int>();
                return;
            }
            var dropped = Calculations.DroppedCount(stats.FrameTimeNanosLast, stats.FrameTimeNanos, DeviceRefreshRateInMs);
            // A repeated timestamp is ignored by TryAdd and keeps its first estimate.
            _droppedFrames.TryAdd(stats.FrameTimeNanos, dropped);
        }

        private static class Calculations
        {
            public static int DroppedCount(long start, long end, float devRefreshRate)
            {
                int dropped = 0;
                // The gap is truncated to whole milliseconds and the refresh rate is rounded, so
                // 16.9 becomes 17. A 40 ms gap gives 40 / 17 = 2 dropped. A gap of 17 ms or less
                // gives 0, because it must be strictly longer than the refresh period.
                var duration = (end - start) / 1000000;
                var refreshRate = (long) Math.Round(devRefreshRate);
                if (duration > refreshRate)
                {
                    dropped = (int) (duration / refreshRate);
                }

                return dropped;
            }
        }
    }
}
