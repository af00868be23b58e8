/*
 * Bundles the lighting, skybox, sun and post-processing presets with splash and preview file names
 * and an enabled flag. CourseInfo keeps an array of these, indexed by Lighting value.
 */
using IxtaNia.Api;
using System;

namespace IxtaNia.CourseForge
{
    /// <summary>
    /// Describes a time of day.
    /// </summary>
    [Serializable]
    public class TimeOfDay
    {
        public LightingPreset lighting { get; set; }
        public SkyBoxPreset skyboxPreset { get; set; }
        public SunPreset sunPreset { get; set; }
        public PostProcessingPreset postProcessingPreset { get; set; }
        public string splashFilename { get; set; }
        public string previewFilename { get; set; }
        public bool enabled { get; set; }
    }
}
