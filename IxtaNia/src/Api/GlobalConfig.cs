/*
 * Process-wide settings: ball scale, recording state, and screen saturation, contrast and
 * brightness.
 */
namespace IxtaNia.Api
{
    public class GlobalConfig
    {
        public float BallScale { get; set; }
        public BallRecordState RecordingState { get; set; }
        public float Saturation { get; set; }
        public float Contrast { get; set; }
        public float Brightness { get; set; }
    }
}
