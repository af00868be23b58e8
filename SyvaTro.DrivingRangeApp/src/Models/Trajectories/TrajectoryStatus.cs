using System;

namespace SyvaTro.DrivingRangeApp.Models.Trajectories
{
    /// <summary>
    /// When the first live frame of a shot's trajectory arrived.
    /// </summary>
    public class TrajectoryStatus
    {
        public Guid TrajectoryId { get; set; }

        public DateTime StartTime { get; set; }
    }
}
