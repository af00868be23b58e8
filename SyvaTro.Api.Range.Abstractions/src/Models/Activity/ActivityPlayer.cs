/*
 * Describes a player in an activity, where Nickname and Name are two views of one value.
 */
namespace SyvaTro.Api.Range.Abstractions.Models.Activity
{
    using System;
    using Newtonsoft.Json;

    public class ActivityPlayer
    {
        private string _nickname;
        private string _name;

        public string Id { get; set; }
        public string Nickname
        {
            get => _nickname;
            // Writing either property sets both backing fields, so the last one assigned wins; a
            // body with name "A" then nickname "B" leaves both as "B".
            set => _nickname = _name = value;
        }
        public string Name
        {
            get => _name;
            set => _name = _nickname = value;
        }
        
        public string SessionId { get; set; }
        public string SelectedClubId { get; set; }
        public string SelectedTargetId { get; set; }
        public ActivityPlayerBay Bay { get; set; }

        /// <summary>
        /// This is set by Activity Service and should not be set manually
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string OldPlayerId { get; set; }
    }
}
