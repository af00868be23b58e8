namespace SyvaTro.Api.Data.Baseball
{
    using System.Collections.Generic;

    public class PfxData : IExtensibleData
    {
        /// <summary>
        /// Acceleration in ballpark coordinate system (m/s^2)
        /// </summary>
        public Vector3D? A0 { set; get; }

        /// <summary>
        /// Velocity in ballpark coordinate system (m/s)
        /// </summary>
        public Vector3D? V0 { set; get; }

        /// <summary>
        /// Position in ballpark coordinate system (m)
        /// </summary>
        public Vector3D? X0 { set; get; }

        /// <summary>
        /// Vertical induced break as defined by PFX 1ft in front of home plate (in)
        /// </summary>
        public double? PfxVert { set; get; }

        /// <summary>
        /// Horizontal induced break as defined by PFX 1ft in front of home plate (in)
        /// </summary>
        public double? PfxHorz { set; get; }

        public IDictionary<string, object> Data { get; set; }
    }
}
