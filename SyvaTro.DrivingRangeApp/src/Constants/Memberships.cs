/*
 * Holds a banner duration and four membership expiry thresholds in descending order: 15, 10, 5 and
 * 1 minutes.
 */
using System;
using System.Collections.Generic;

namespace SyvaTro.DrivingRangeApp.Constants
{
    public static class Memberships
    {
        public const int BannerDuration = 30;

        public static readonly List<TimeSpan> MembershipExpirationThresholds = new List<TimeSpan>
        {
            new TimeSpan(0, 0, 15, 0),
            new TimeSpan(0, 0, 10, 0),
            new TimeSpan(0, 0, 5, 0),
            new TimeSpan(0, 0, 1, 0)
        };
    }
}
