/*
 * Practice statistics for an account, with links inherited from LinkObject. Every figure is
 * nullable, so a value the response leaves out stays null.
 */
using System;

namespace SyvaTro.Api.Range.Abstractions.Models.Account
{
    public class AccountStats : LinkObject
    {
        public int? TotalShots { get; set; }
        public double? TotalMeters { get; set; }
        public int? TotalDays { get; set; }
        public int? PracticeLevel { get; set; }
        public int? HighestPracticeLevel { get; set; }
        public double? PracticeLevelScore { get; set; }
        public DateTimeOffset? LastUpdatedAt { get; set; }
    }
}
