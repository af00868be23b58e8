/*
 * Holds the metadata of one firmware release as plain settable properties. The update providers
 * fill it by deserializing JSON, and the debugger shows the model type and version.
 */
using System;
using System.Diagnostics;

namespace SyvaTro.Api.Devices
{
    [DebuggerDisplay("{ModelType} {Version}")]
    public class FirmwareRelease
    {
        public string ModelType { get; set; }

        public string Version { get; set; }

        public DateTimeOffset ReleaseDate { get; set; }

        public Uri FileUrl { get; set; }

        public long FileSize { get; set; }

        public string FileChecksum { get; set; }

        public string ReleaseNoteUrl { get; set; }
    }
}
