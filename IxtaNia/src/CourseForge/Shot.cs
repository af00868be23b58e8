/*
 * Serializable record of a position, a tag list and a hole index, nested in Shot.
 */
using System;

namespace IxtaNia.CourseForge
{
    public class Shot
    {
        [Serializable]
        public class ShotInfo
        {
            public System.Numerics.Vector3 position { get; set; }
            public string[] tags { get; set; }
            public int holeIndex { get; set; }
        }
    }
}
