/*
 * Describes a background upload. Kind defaults to Upload, so the shared task converter reads it
 * back as this type; FullPath names the resource to send.
 */
using System;
using Newtonsoft.Json;

namespace SyvaTro.AppCore.Models.BackgroundTasks
{
    public class QuavitoBackgroundUploadTask : QuavitoBackgroundTask
    {
        public override QuavitoBackgroundTaskKind Kind { get; internal set; } = QuavitoBackgroundTaskKind.Upload;

        /// <summary>
        /// Gets the resource full path of which the <see cref="QuavitoBackgroundUploadTask"/> should be performed.
        /// </summary>
        [JsonProperty]
        public string FullPath { get; internal set; }

        public int? StatusCode { get; set; }

        /// <summary>
        /// A null StatusCode makes both comparisons false, so a task without a code reports
        /// failure; 200 through 299 inclusive count as success.
        /// </summary>
        [JsonIgnore]
        public bool IsSuccessStatusCode => StatusCode >= 200 && StatusCode <= 299;

        public QuavitoBackgroundUploadTask()
        { }

        public QuavitoBackgroundUploadTask(Uri uri, string fullPath, string identifier = default) : base(uri, identifier)
        {
            FullPath = fullPath;
        }
    }
}
