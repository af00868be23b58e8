/*
 * Container of optional roll, pan and tilt values, carried by RadarInfo.
 */
namespace SyvaTro.Api.Data.AmericanFootball
{
    public class Offsets
    {
        public double? Roll { get; set; }

        public double? Pan { get; set; }

        public double? Tilt { get; set; }
    }
}
