/*
 * Settings a host publishes for a session: name, course, connection limit, tee and pin tags with
 * their positions, wind mode, lighting, stimp, and green and fairway firmness and quality.
 */
using System.Numerics;

namespace IxtaNia.Api
{
    public class HostConfig
    {
        public string Name { get; set; }
        public string Course { get; set; }
        public int MaxConnections { get; set; }
        public string TeeTag { get; set; }
        public Vector3[] Tees { get; set; }
        public string PinTag { get; set; }
        public Vector3[] Pins { get; set; }
        public WindMode WindMode { get; set; }
        public Lighting Lighting { get; set; }
        public Stimp StimpMeter { get; set; }
        public Firmness GreenFirmness { get; set; }
        public Firmness FairwayFirmness { get; set; }
        public GreenQuality GreenQuality { get; set; }
    }
}
