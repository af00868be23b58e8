/*
 * Holds a timestamped camera status in which any state field may be missing, and merges partial
 * updates with the + operator. The merge keeps the later timestamp and, field by field, takes the
 * later status's value unless it is null, in which case the earlier one's is kept. Nested constant
 * classes list the availability and capturing state strings.
 */
namespace SyvaTro.Api.Devices.Camera.TM4
{
    using System;

    public class CameraStatus
    {
        /// <summary>
        /// If either side is null, the other is returned as the same instance; two nulls give null.
        /// For example, old at t=1 with Idle and snapshots Ready, merged with new at t=2 with
        /// Capturing and snapshots null, gives t=2, Capturing, Ready.
        /// </summary>
        public static CameraStatus operator +(CameraStatus oldState, CameraStatus newState)
        {
            if (oldState == null)
                return newState;

            if (newState == null)
                return oldState;

            // Ordering by StatusTime lets a later status win even when it is the left operand;
            // with equal times nothing is swapped, so the right operand wins.
            if (oldState.StatusTime > newState.StatusTime)
            {
                var temp = oldState;
                oldState = newState;
                newState = temp;
            }

            // A new instance is built, so neither operand is modified; FailedReason and FailedInfo
            // also carry forward when the newer status leaves them null.
            return new CameraStatus
            {
                StatusTime = newState.StatusTime,
                CapturingState = newState.CapturingState ?? oldState.CapturingState,
                SnapshotsState = newState.SnapshotsState ?? oldState.SnapshotsState,
                VideoClipsState = newState.VideoClipsState ?? oldState.VideoClipsState,
                StreamingState = newState.StreamingState ?? oldState.StreamingState,
                FailedReason = newState.FailedReason ?? oldState.FailedReason,
                FailedInfo = newState.FailedInfo ?? oldState.FailedInfo,
            };
        }

        public DateTime StatusTime { get; set; }

        /// <summary><see cref="CapturingStates">CapturingStates</see></summary>
        public string CapturingState { get; set; }

        /// <summary>Ready / Unavailable</summary>
        public string SnapshotsState { get; set; }

        /// <summary>Ready / Unavailable</summary>
        public string VideoClipsState { get; set; }

        /// <summary>Ready / Unavailable</summary>
        public string StreamingState { get; set; }

        public string FailedReason { get; set; }

        public string FailedInfo { get; set; }

        public static class Availability
        {
            public const string Unavailable = "Unavailable";
            public const string Ready = "Ready";
        }

        public static class CapturingStates
        {
            public const string Init = "Init";
            public const string Idle = "Idle";
            public const string Starting = "Starting";
            public const string Capturing = "Capturing";
            public const string Stopping = "Stopping";
            public const string Off = "Off";
            public const string Failed = "Failed";
        }
    }
}
