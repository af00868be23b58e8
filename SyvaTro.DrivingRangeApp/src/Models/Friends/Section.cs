using SyvaTro.Api.Range.Gql.Models;

namespace SyvaTro.DrivingRangeApp.Models.Friends
{
    /// <summary>
    /// Represents a section.
    /// </summary>
    /// <param name="Name">Represents the name of the section. This is used in the user interface.</param>
    /// <param name="Status">Represents the friends status of the section.</param>
    public record Section(string Name, FriendsStatus Status);
}
