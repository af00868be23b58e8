/*
 * Trimmed player and activity shapes carried inside event payloads: id, nickname and session id
 * for a player, and id, kind and type for an activity.
 */
namespace SyvaTro.Api.Range.Abstractions.Models.Activity.Events
{
    public class ActivityEventPlayer
    {
        #region Copy of ActivityPlayer class
        public string Id { get; set; }
        public string Nickname { get; set; }
        public string SessionId { get; set; }
        #endregion
    }

    public class ActivityEventActivity
    {
        #region Copy of Activity class
        public string Id { get; set; }
        public string Kind { get; set; }
        public string Type { get; set; }
        #endregion
    }
}
