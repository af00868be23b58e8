// ReSharper disable InconsistentNaming
namespace SyvaTro.Api.Range.Abstractions.Models.CloudActivity
{
    /// <summary>
    /// Values allowed for CloudActivity.Kind, sent as they stand.
    /// </summary>
    public class CloudActivityKinds
    {
        // data = videos
        public const string Session = "session";

        public const string Video = "video";

        // data = array of player infos
        public const string Report = "report";
        
        public const string EventReport = "event-report";

        // data = null
        public const string Message = "message";

        // data = uploadStatus[]
        public const string Screencast = "screencast";

        // data = combineInfo
        public const string CombineTest = "combine-test";

        // data = test parameter
        public const string Test = "test";

        // data is not "restricted"
        public const string Note = "note";

        public const string Invitation = "invitation";

        public const string PlayerInfo = "playerinfo";

        public const string DynamicReport = "dynamic-report";

        /// <summary>
        /// data is describing a Range Practice session.
        /// </summary>
        public const string RangePractice = "urn:syvatro:dr:practice:1";

        /// <summary>
        /// data is describing a Range Find My Distance session.
        /// </summary>
        public const string RangeFindMyDistance = "urn:syvatro:dr:find-my-distance:1";

        /// <summary>
        /// Range game kinds follow the same urn pattern as RangePractice, each ending in a version
        /// number.
        /// </summary>
        public const string RangeBullsEye = "urn:syvatro:dr:bulls-eye:1";
        public const string RangeHitIt = "urn:syvatro:dr:hit-it:1";
        public const string RangeCaptureTheFlag = "urn:syvatro:dr:capture-the-flag:1";

        /// <summary>
        /// Virtual Golf, a prefix that should be followed by descriptive suffix
        /// </summary>
        private const string VirtualGolfPrefix = "urn:syvatro:vg:";

        /// <summary>
        /// data is describing a Virtual Golf round
        /// </summary>
        public const string VirtualGolfPlay = VirtualGolfPrefix + "play:1";

        /// <summary>
        /// data is describing a Virtual Golf practice round
        /// </summary>
        public const string VirtualGolfPractice = VirtualGolfPrefix + "practice:1";

        /// <summary>
        /// A kind added above must also be listed here. This field is not readonly, so callers can
        /// replace the array.
        /// </summary>
        public static string[] All = new string[]
        {
            Session,
            Video,
            Report,
            EventReport,
            Message,
            Screencast,
            CombineTest,
            Test,
            Note,
            Invitation,
            PlayerInfo,
            DynamicReport,
            RangePractice,
            RangeFindMyDistance,
            RangeBullsEye,
            RangeHitIt,
            RangeCaptureTheFlag,
            VirtualGolfPractice,
            VirtualGolfPlay,
        };
    }
}
