/*
 * Serializable record of a position, a tag list and a hole index, nested inside an otherwise empty
 * BroadcastCamera class.
 */
using System;
using System.Numerics;

namespace IxtaNia.CourseForge
{
    public class BroadcastCamera
    {
        [Serializable]
        public class BroadcastCameraInfo
        {
            public Vector3 position { get; set; }
            public string[] tags { get; set; }
            public int holeIndex { get; set; }
        }
    }
}
