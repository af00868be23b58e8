/*
 * Models course data as serializable nested types: course details, per-lighting time-of-day
 * presets, logical tees with scorecards, and holes that hold tee, shot, pin and camera records.
 * The indexers are plain array lookups that map an enum value or a zero-based hole index straight
 * to an array slot. None of them check bounds, so an out-of-range index throws
 * IndexOutOfRangeException.
 */
using System;

namespace IxtaNia.CourseForge
{
    public class Course
    {
        [Serializable]
        public class CourseInfo
        {
            [Serializable]
            public class LogicalTee
            {
                [Serializable]
                public class Scorecard
                {                    
                    [Serializable]
                    public class ScorecardRow
                    {
                        public string teeTag { get; set; }
                        public float distance { get; set; }
                        public int par { get; set; }
                        public int strokeIndex { get; set; }
                    }

                    public float rating { get; set; }
                    public int slope { get; set; }
                    public ScorecardRow[] holes { get; set; }
                    /// <summary>
                    /// Zero-based: holeIndex 0 returns the first row of holes.
                    /// </summary>
                    public ScorecardRow this[int holeIndex]
                    {
                        get
                        {
                            return holes[holeIndex];
                        }
                    }
                }

                public string name { get; set; }
                public Scorecard[] scorecards { get; set; }
                /// <summary>
                /// Casts the gender to int to pick a scorecard, so the order of scorecards must
                /// match the Gender enum values. A gender whose underlying value is 1 reads
                /// scorecards[1].holes[holeIndex].
                /// </summary>
                public Scorecard.ScorecardRow this[Api.Gender gender, int holeIndex]
                {
                    get
                    {
                        return scorecards[(int)gender].holes[holeIndex];
                    }
                }
            }

            [Serializable]
            public class Hole
            {
                public Tee.TeeInfo[] tees { get; set; }
                public Shot.ShotInfo[] shots { get; set; }
                public Pin.PinInfo[] pins { get; set; }
                public BroadcastCamera.BroadcastCameraInfo[] cameras { get; set; }
            }

            public string name { get; set; }
            public string author { get; set; }
            public string description { get; set; }
            public string location { get; set; }
            public string platform { get; set; }
            public string courseForgeVersion { get; set; }
            public string unityVersion { get; set; }
            public string flagFilename { get; set; }
            public float offset { get; set; }
            public float geoX { get; set; }
            public float geoZ { get; set; }
            public float geoY { get; set; }
            public int utmZone { get; set; }
            public Api.Compass wind { get; set; }
            public Api.Lighting lighting { get; set; }
            public TimeOfDay[] timeOfDay { get; set; }
            public LogicalTee[] logicalTees { get; set; }
            /// <summary>
            /// Indexes timeOfDay by the Lighting enum's underlying value, so the array order must
            /// follow that enum.
            /// </summary>
            public TimeOfDay this[Api.Lighting lighting]
            {
                get
                {
                    return this.timeOfDay[(int)lighting];
                }
            }

            /// <summary>
            /// Kept apart from holes, so the int indexer can never reach it.
            /// </summary>
            public Hole holeNone { get; set; }
            public Hole[] holes { get; set; }
            /// <summary>
            /// Zero-based, unlike any hole numbering a player might see: holes[0] is the first
            /// entry.
            /// </summary>
            public Hole this[int holeIndex]
            {
                get
                {
                    return this.holes[holeIndex];
                }
            }
        }
    }
}
