/*
 * A remembered bay choice with an expiry time. IsExpired is true only when CanExpire is set and
 * the expiry lies before the current local time. With the default ExpireDate, a new instance
 * counts as expired.
 */
using System;
using SyvaTro.Api.Range.Abstractions.Models;

namespace SyvaTro.DrivingRangeApp.Models.Settings
{
    public class AutomaticBaySelectionModel
    {
        public bool CanExpire { get; set; } = true; 

        public Bay Bay { get; set; }

        public DateTimeOffset ExpireDate { get; set; }

        public bool IsExpired => ExpireDate < new DateTimeOffset(DateTime.Now) && CanExpire;

        public override string ToString()
        {
            return $"Bay: {Bay?.Name} - Expires: {ExpireDate} - IsExpired: {IsExpired} - CanExpire {CanExpire}";
        }
    }
}
