/*
 * Counts Wi-Fi connection attempts, times how long connecting took and formats a summary line. The
 * stopwatch starts only when UpdateTimer is called while ConnectionAttempts is zero, so it must
 * run before the first IncrementCounter to start timing. StopTimer records the elapsed total, and
 * Reset clears everything for a new measurement.
 */
using System;
using System.Diagnostics;

namespace SyvaTro.DrivingRangeApp.Helpers
{
    public class WiFiLoggingHelper
    {
        public int ConnectionAttempts { get; set; }
        public int ConnectionTimeTotalMiliseconds { get; set; }

        private readonly Stopwatch _stopWatch;

        public WiFiLoggingHelper()
        {
            _stopWatch = new Stopwatch();
        }

        public void UpdateTimer()
        {
            if (this.ConnectionAttempts == 0)
            {
                _stopWatch.Start();
            }
        }

        public void StopTimer()
        {
            _stopWatch.Stop();

            // Elapsed milliseconds are cast to int.
            ConnectionTimeTotalMiliseconds = (int)_stopWatch.ElapsedMilliseconds;
        }

        public void IncrementCounter()
        {
            ConnectionAttempts++;
        }

        public void Reset()
        {
            ConnectionAttempts = 0;
            ConnectionTimeTotalMiliseconds = 0;

            _stopWatch.Reset();
        }

        public string GetWiFiConnectionInfoString()
        {
            return string.Format("Connected to Range WiFi in {0} attempts lasting {1} miliseconds", ConnectionAttempts, ConnectionTimeTotalMiliseconds);
        }
    }
}
