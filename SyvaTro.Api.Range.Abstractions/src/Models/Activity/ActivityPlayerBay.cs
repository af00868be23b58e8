/*
 * Identifies the bay a player is on, by id and name.
 */
namespace SyvaTro.Api.Range.Abstractions.Models.Activity
{
    public class ActivityPlayerBay
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
