namespace IxtaNia.Api
{
    /// <summary>
    /// Club delivery data at impact. The angles are relative to the target line, as the notes on
    /// each field say.
    /// </summary>
    public class ClubConfig
    {
        public float AttackAngle { get; set; }

        public float ClubPath { get; set; } // swing path relative to the target line
        public float ClubSpeed { get; set; }
        public float DynamicLoft { get; set; } // Dynamic loft of the club head at launch

        public float FaceAngle { get; set; }// face angle relative to the target line
        public float FaceToPath { get; set; } // the face to path angle at launch
        /// <summary>
        /// SmashFactor is the ratio of ball speed to club speed.
        /// </summary>
        public float SmashFactor { get; set; }

        public float SpinLoft { get; set; }// angle between loft vector and attack angle
        public float SwingDirection { get; set; }
        public float SwingPlane { get; set; }
        public float SwingRadius { get; set; }

        /// <summary>
        /// DPlaneTilt and LowPoint are swing-geometry values reported by the tracker.
        /// </summary>
        public float DPlaneTilt { get; set; }
        public float LowPoint { get; set; }
    }
}
