/*
 * Shapes for camera state messages: a state name with a loosely typed JSON data object, plus the
 * two clip payloads that CameraClient converts that data into for VideoClipStart and
 * VideoClipDone.
 */
namespace SyvaTro.Api.Devices.Camera.TM3e
{
    using Newtonsoft.Json.Linq;

    public class CameraStateMessage
    {
        public string State { get; set; }
        public JObject Data { get; set; }
    }

    internal class VideClipStartData
    {
        public string Message { get; set; }
        public System.DateTimeOffset ImpactTime { get; set; }
        public string MeasurementId { get; set; }
    }

    internal class VideoClipDoneData
    {
        public string FileName { get; set; }
        public string AbsoluteUri { get; set; }
        public Metadata Metadata { get; set; }
    }
}
