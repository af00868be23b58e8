/*
 * Everything needed to replay a round: one array each of player IDs, handicap indexes, tee tags
 * and genders, the base wind, the host settings and the recorded shots.
 */
namespace IxtaNia.Api
{
    public class RecordedRound
    {
        public string[] ExternalPlayerIDs { get; set; }

        public float[] HandicapIndexes { get; set; }
        
        public string[] TeeTags { get; set; }

        public Gender[] Genders { get; set; }

        public float BaseWindSpeed { get; set; }
        public float BaseWindDirection { get; set; }
        public HostConfig HostConfig { get; set; }
        public RecordedShot[] RecordedShots { get; set; }
    }
}
