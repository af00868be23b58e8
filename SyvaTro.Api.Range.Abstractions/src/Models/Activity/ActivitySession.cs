/*
 * Links a session id to the Player it belongs to.
 */
namespace SyvaTro.Api.Range.Abstractions.Models.Activity
{
    using Data;

    public class ActivitySession
    {
        public string Id { get; set; }
        public Player Player { get; set; }
    }
}
