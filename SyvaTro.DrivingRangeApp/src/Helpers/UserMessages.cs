/*
 * Formats the membership expiry message from the Minutes component (0–59) of timeLeft, so 1 h 5
 * min yields 5.
 */
using System;
using SyvaTro.DrivingRangeApp.Extensions.Translation;

namespace SyvaTro.DrivingRangeApp.Helpers
{
    public class UserMessages
    {
        public static string MembershipExpirationMessage(TimeSpan timeLeft)
        {
            return TranslatorExtensions.TranslateFormat(SyvaTro.DrivingRangeApp.Resources.Strings.Membership_MembershipExpirationMessage, timeLeft.Minutes, "count", timeLeft.Minutes.ToString());
        }
    }
}
