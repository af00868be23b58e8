using IxtaNia.Api;
using System;

namespace IxtaNia.CourseForge
{
    /// <summary>
    /// Describes a post process.
    /// </summary>
    [Serializable]
    public class PostProcessingPreset
    {
        /// <summary>
        /// A serialized component describing the post process.
        /// </summary>
        public string postProcessingJson { get; set; }
        /// <summary>
        /// Lets the preset stay stored while it is switched off.
        /// </summary>
        public bool enabled { get; set; }
    }
}
