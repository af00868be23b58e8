/*
 * Holds a pair of angles, azimuth and elevation, as doubles that can be set directly, copied from
 * another instance, or formatted as text.
 */
namespace SyvaTro.Api.Devices.Camera.ImageProcessing
{
    using System.Globalization;
    using System.Runtime.Serialization;

    /// <summary>Horizontal(azimuth)/Vertical(elevation) angles</summary>
    internal class Angles2d
    {
        public Angles2d()
        {
        }

        public Angles2d(double azimuth, double elevation)
        {
            this.Azimuth = azimuth;
            this.Elevation = elevation;
        }

        public Angles2d(Angles2d angles)
        {
            // A null source leaves both angles at zero instead of throwing.
            if (angles != null)
            {
                this.Azimuth = angles.Azimuth;
                this.Elevation = angles.Elevation;
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public double Azimuth { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public double Elevation { get; set; }

        public override string ToString()
        {
            // Uses the invariant culture with three decimals, so azimuth 1.5 and elevation -2
            // print as { azimuth=1.500, elevation=-2.000 } whatever the thread culture is; the
            // doubled braces produce literal braces.
            return string.Format(
                        NumberFormatInfo.InvariantInfo,
                        "{{ azimuth={0:F3}, elevation={1:F3} }}",
                        this.Azimuth, this.Elevation);
        }
    }
}
