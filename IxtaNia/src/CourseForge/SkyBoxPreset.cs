using IxtaNia.Api;
using System;

namespace IxtaNia.CourseForge
{

    /// <summary>
    /// Describes a skybox preset.
    /// </summary>
    [Serializable]
    public class SkyBoxPreset
    {

        public Color color { get; set; }
        public float exposure { get; set; }

        /// <summary>
        /// Lets the preset stay stored while it is switched off.
        /// </summary>
        public bool enabled { get; set; }
    }

}
