/*
 * Serializable record of a position, a tag list and a hole index, nested in Pin.
 */
using System;

namespace IxtaNia.CourseForge
{
    public class Pin
    {
        [Serializable]
        public class PinInfo
        {
            public System.Numerics.Vector3 position { get; set; }
            public string[] tags { get; set; }
            public int holeIndex { get; set; }
        }
    }
}
