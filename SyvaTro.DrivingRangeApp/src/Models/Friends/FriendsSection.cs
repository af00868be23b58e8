using System.Collections.Generic;

namespace SyvaTro.DrivingRangeApp.Models.Friends
{
    /// <summary>
    /// Represents a section of friends.
    /// </summary>
    /// <param name="Section">Represents the section of friends.</param>
    /// <param name="Friends">Represents the friends that are associated with the section.</param>
    public record FriendsSection(Section Section, IEnumerable<Friend> Friends);
}
