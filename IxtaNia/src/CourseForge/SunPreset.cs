using IxtaNia.Api;
using System;
using System.Numerics;

namespace IxtaNia.CourseForge
{

    /// <summary>
    /// Describes a sun preset.
    /// </summary>
    [Serializable]
    public class SunPreset
    {
        public Vector3 rotation { get; set; }

        public LightType type { get; set; }

        /// <summary>
        /// Used only when type is a spot light.
        /// </summary>
        public float spotAngle { get; set; }
        /// <summary>
        /// Light color.
        /// </summary>
        public Color color { get; set; }
        public float colorTemperature { get; set; }
        /// <summary>
        /// Light intensity.
        /// </summary>
        public float intensity { get; set; }
        public float bounceIntensity { get; set; }
        public int shadowCustomResolution { get; set; }
        public float shadowNormalBias { get; set; }
        public float shadowNearPlane { get; set; }
        public float range { get; set; }
        //
        // Summary:
        //     Culling Mask used to selectively make objects in the scene affected by lights.
        public int cullingMask { get; set; }
        public float shadowBias { get; set; }
        public LightShadows shadows { get; set; }
        public float shadowStrength { get; set; }
        public LightShadowResolution shadowResolution { get; set; }
        public LightRenderMode renderMode { get; set; }
        public bool enabled { get; set; }
    }

}
