/*
 * Exposes a read-only list of membership time thresholds.
 */
using System.Collections.Generic;
using SyvaTro.DrivingRangeApp.Models.Membership;

namespace SyvaTro.DrivingRangeApp.Services
{
    public interface ITimeThresholdsSupplier
    {
        List<TimeThreshold> TimeThresholds { get; }
    }
}
