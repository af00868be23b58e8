/*
 * Decides whether a member may use an activity. IsMembershipActive checks one membership's
 * required flag and expiry, and GetResult pairs that check with the expiry date.
 * HasActiveMembershipForActivityType chooses whether the virtual golf or the range membership
 * applies to the activity type.
 */
using System;
using SyvaTro.Api.Range.Abstractions.Models.Membership;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Helpers;

namespace SyvaTro.DrivingRangeApp.Extensions
{
    public static class SiteMembershipExtensions
    {
        public static bool IsMembershipActive(this SiteMembership siteMembership)
        {
            if (siteMembership == null)
            {
                return false;
            }

            // A membership that is not required is active whatever its expiry.
            if (!siteMembership.IsRequired)
            {
                return true;
            }

            if (siteMembership.IsRequired && siteMembership.ExpiresAt == null)
            {
                return false;
            }

            // The expiry must be strictly after TMDateTime.AdjustedTime of the current UTC time,
            // so an equal time counts as expired.
            return siteMembership.ExpiresAt > TMDateTime.AdjustedTime(DateTime.UtcNow);
        }

        public static (bool active, DateTime? expiration) HasActiveMembershipForActivityType(this SiteMemberships siteMembership, ActivityType activityType)
        {
            switch (activityType)
            {
                case ActivityType.VirtualGolfPlayCourses:
                    // Virtual Golf has its own membership requirements as well, if it's required it will override the general one
                    if (siteMembership?.VirtualGolfMembership?.IsRequired == true)
                    {
                        // When it decides, an inactive virtual golf membership gives inactive even
                        // if the range membership is active.
                        var result = GetResult(siteMembership.VirtualGolfMembership);
                        return result.active ? result : GetResult(siteMembership?.VirtualGolfMembership);
                    }
                    return GetResult(siteMembership?.RangeMembership);
                case ActivityType.Practice:
                case ActivityType.FindMyDistance:
                case ActivityType.BullsEye:
                case ActivityType.HitIt:
                case ActivityType.CaptureTheFlag:
                case ActivityType.VirtualGolfPractice:
                case ActivityType.VirtualGolfCasual:
                case ActivityType.VirtualGolfClosestToPin:
                    return GetResult(siteMembership?.RangeMembership);
                // Activity types not listed get (false, null).
                default:
                    return (false, null);
            }
        }

        internal static (bool active, DateTime? expiration) GetResult(SiteMembership membership)
        {
            bool active = membership != null && membership.IsMembershipActive();
            // Expiration is set only when the membership is active and has an expiry, so a
            // non-required membership without an expiry gives (true, null).
            return (active, active && membership.ExpiresAt != null ? membership.ExpiresAt!.Value : null);
        }
    }
}
