/*
 * Holds scene lighting settings as plain settable properties: ambient mode, colors and intensity,
 * reflections, fog, halo and flare strengths, and an enabled flag. There is no logic here;
 * TimeOfDay carries one instance in its lighting property.
 */
using System;
using IxtaNia.Api;

namespace IxtaNia.CourseForge
{
    /// <summary>
    /// Describes a lighting preset.
    /// </summary>
    [Serializable]
    public class LightingPreset
    {
        public AmbientMode ambientMode { get; set; }
        public Color ambientLight { get; set; }
        public Color ambientSkyColor { get; set; }
        public Color ambientEquatorColor { get; set; }
        public Color ambientGroundColor { get; set; }

        public float ambientIntensity { get; set; }

        public Color subtractiveShadowColor { get; set; }

        public DefaultReflectionMode defaultReflectionMode { get; set; }
        public int defaultReflectionResolution { get; set; }
        public float reflectionIntensity { get; set; }
        public int reflectionBounces { get; set; }

        public bool fog { get; set; }

        public float fogDensity { get; set; }
        public Color fogColor { get; set; }
        public FogMode fogMode { get; set; }
        /// <summary>
        /// No ranges are checked here, and the fog start and end distances are set independently of
        /// each other.
        /// </summary>
        public float fogEndDistance { get; set; }
        public float fogStartDistance { get; set; }

        public float haloStrength { get; set; }
        public float flareStrength { get; set; }
        public float flareFadeSpeed { get; set; }

        public bool enabled { get; set; }
    }
}
