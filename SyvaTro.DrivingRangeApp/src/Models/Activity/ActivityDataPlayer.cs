/*
 * Holds player data for activity leaderboards, serialized with Newtonsoft.Json. The color is not
 * serialized as a Color; it travels as a nullable ARGB integer and a read-only hex string, both
 * derived from Color.
 */
using System.Drawing;
using Newtonsoft.Json;

namespace SyvaTro.DrivingRangeApp.Models.Activity
{
    public class ActivityDataPlayer
    {
        private int ? _colorArgb;

        public string Id { get; set; }

        public string SessionId { get; set; }

        public string Nickname { get; set; }

        public bool IsAnonymous { get; set; }

        public bool IsGuestPlayer { get; set; }

        public bool IsBayHost { get; set; }

        public string BayId { get; set; }

        [JsonIgnore]
        public Color Color { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? ColorArgb
        {
            // The first read caches the ARGB of Color; an Empty color caches nothing, so later
            // reads recompute, but once a value is cached, changes to Color no longer show here.
            get => _colorArgb ?? (_colorArgb = Color == Color.Empty ? null : Color.ToArgb());
            set
            {
                _colorArgb = value;

                // Setting null clears the cache but leaves Color unchanged, so the next read
                // recomputes from Color.
                if (_colorArgb.HasValue)
                {
                    Color = Color.FromArgb(_colorArgb.Value);
                }
            }
        }

        /// <summary>
        /// Alpha is dropped: e.g. ARGB 0x80FF8000 gives "#FF8000".
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string ColorHex => Color == Color.Empty ? null : $"#{Color.R:X2}{Color.G:X2}{Color.B:X2}";
    }
}
