/*
 * Serializable record of a position, a tag list and a hole index, nested in Tee.
 */
using System;

namespace IxtaNia.CourseForge
{
    public class Tee
    {
        [Serializable]
        public class TeeInfo
        {
            public System.Numerics.Vector3 position { get; set; }
            public string[] tags { get; set; }
            public int holeIndex { get; set; }
        }
    }
}
