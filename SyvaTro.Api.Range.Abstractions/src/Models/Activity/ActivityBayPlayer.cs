/*
 * Identifies a player on a bay by id, nickname and session id.
 */
namespace SyvaTro.Api.Range.Abstractions.Models.Activity
{
    public class ActivityBayPlayer
    {
        public string Id { get; set; }
        public string Nickname { get; set; }
        public string SessionId { get; set; }
    }
}
