/*
 * Models a session with its id, start time, duration, started and ended flags and client info,
 * plus obsolete bay, target and location fields.
 */
using System;

namespace SyvaTro.Api.Range.Abstractions.Models.Session
{
    public class Session : LinkObject
    {
        public string SessionId { get; set; }

        /// <summary>
        /// Obsolete members still serialize and deserialize; the attribute only makes the compiler
        /// warn at each place they are used.
        /// </summary>
        [Obsolete("Moved to Activity")]
        public string BayId { get; set; }

        [Obsolete("Moved to Activity")]
        public string TargetId { get; set; }

        [Obsolete("Moved to Activity")]
        public string ClubId { get; set; }

        public DateTimeOffset StartedAt { get; set; }

        [Obsolete("Moved to Activity")]
        public bool IsBayClaimable { get; set; }

        [Obsolete("Moved to Activity")]
        public bool IsDynamicBay { get; set; }

        public double DurationInSeconds { get; set; }

        /// <summary>
        /// HasStarted and HasEnded are independent flags; nothing here keeps them consistent with
        /// each other or with DurationInSeconds.
        /// </summary>
        public bool HasStarted { get; set; }

        public bool HasEnded { get; set; }

        [Obsolete("Moved to Activity")]
        public LatLon GpsLocation { get; set; }

        public ClientInfo ClientInfo { get; set; }
    }

}
