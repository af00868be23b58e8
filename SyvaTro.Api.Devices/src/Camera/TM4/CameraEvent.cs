/*
 * Wraps a camera event as an info-type string with untyped JSON data, and nests typed payload
 * classes for video clip events. Every clip event class inherits a trigger id and clip id from the
 * abstract VideoClipEvent. VideoClipDone derives from VideoClipThumbnail, so a finished clip also
 * carries a thumbnail URI along with its metadata, statistics and clip URI. The nested static
 * classes list the string values expected in Trigger and AbortedBy.
 */
namespace SyvaTro.Api.Devices.Camera.TM4
{
    using System;
    using Newtonsoft.Json.Linq;

    public class CameraEvent
    {
        public string InfoType { get; set; }
        /// <summary>
        /// A JToken rather than a JObject, so the data may be an object, an array or a single
        /// value.
        /// </summary>
        public JToken InfoData { get; set; }

        #region VideoClip

        public abstract class VideoClipEvent
        {
            public Guid TriggerId { get; set; }
            public string ClipId { get; set; }
        }

        public class VideoClipTriggered : VideoClipEvent
        {
            public DateTime TriggerTime { get; set; }
            public string Trigger { get; set; }
        }

        public class VideoClipStarted : VideoClipEvent
        {
        }

        public class VideoClipThumbnail : VideoClipEvent
        {
            public string ThumbURI { get; set; }
        }

        public class VideoClipFailed : VideoClipEvent
        {
            public string Trigger { get; set; }
            public string ErrorId { get; set; }
            public string ErrorText { get; set; }
        }

        public class VideoClipProgress : VideoClipEvent
        {
            public int Progress { get; set; }
        }

        /// <summary>
        /// Inherits ThumbURI as well as TriggerId and ClipId.
        /// </summary>
        public class VideoClipDone : VideoClipThumbnail
        {
            public DateTime TriggerTime { get; set; }
            public string Trigger { get; set; }
            public VideoMetadata Metadata { get; set; }
            /// <summary>
            /// Statistics stays untyped JSON and is not mapped to fields.
            /// </summary>
            public JObject Statistics { get; set; }
            public string ClipURI { get; set; }
        }

        public class VideoClipAborted : VideoClipEvent
        {
            /// <summary><see cref="Trigger">Trigger</see></summary>
            public string Trigger { get; set; }
            public string AbortedBy { get; set; }
        }

        /// <summary>Values for VideoClipAborted.AbortedBy</summary>
        public static class AbortedBy
        {
            public const string User = "User";
            public const string Limit = "Limit";
            public const string Disabled = "Disabled";
        }

        /// <summary>Values for VideoClipTriggered.Trigger</summary>
        public static class Trigger
        {
            public const string Manual = "Manual";
            public const string Automatic = "Automatic";
        }

        #endregion
    }
}
