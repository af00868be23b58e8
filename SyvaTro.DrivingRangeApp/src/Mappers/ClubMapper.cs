/*
 * Converts a bag club from the range API into the app's Club model; when the bag club itself is
 * null, every field of the returned Club is null instead of the call throwing.
 */
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Equipment;
using SyvaTro.DrivingRangeApp.Extensions;

namespace SyvaTro.DrivingRangeApp.Mappers
{
    public static class ClubMapper
    {
        public static Club ToClub(this MyBagClub bagClub)
        {
            return new Club
            {
                Id = bagClub?.Id,
                Type = bagClub?.Data.ClubHead.Type,
                Name = bagClub?.DisplayName,
                ShortName = bagClub?.GetShortName()
            };
        }
    }
}
