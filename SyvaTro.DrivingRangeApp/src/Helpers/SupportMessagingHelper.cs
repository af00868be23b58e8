/*
 * Defines the JSON contracts of a support message and builds its zip. Message.Create serializes
 * the Manifest and Support objects with Json.NET into entries named after their lowercased type
 * names. It adds one log file under the name given by the first manifest attachment and returns
 * the zip's temp path. The Path properties choose the folder inside the archive and are kept out
 * of the JSON.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

using Newtonsoft.Json;

namespace SyvaTro.DrivingRangeApp.Helpers
{
    public static class SupportMessagingHelper
    {
        public class Message
        {
            // A message consists of a Support and Manifest file
            public Support Support { get; set; }
            public Manifest Manifest { get; set; }

            public Message(Support support, Manifest manifest)
            {
                this.Support = support;
                this.Manifest = manifest;
            }

            /// <summary>
            /// Writes data as JSON to the entry dataPath/&lt;lowercased type
            /// name&gt;&lt;extension&gt;. An empty dataPath puts it at the root, e.g.
            /// "manifest.json" for ".json". A null argument skips the entry silently.
            /// </summary>
            private void CopyObjectToZipEntry(object data, string dataPath, string dataExtension, ZipArchive archive)
            {
                if (data == null || dataPath == null || archive == null)
                {
                    return;
                }

                var zipArchiveEntry = archive.CreateEntry(Path.Combine(dataPath, data.GetType().Name.ToLower() + dataExtension), CompressionLevel.Optimal);
                var structAsString = JsonConvert.SerializeObject(data);
                // The JSON text is turned into bytes with Encoding.Default.
                var structAsStream = new MemoryStream(System.Text.Encoding.Default.GetBytes(structAsString));

                using var entryStream = zipArchiveEntry.Open();
                structAsStream.CopyTo(entryStream);
            }

            /// <summary>
            /// Returns string.Empty when Support or Manifest is null. Otherwise
            /// Manifest.Attachments must hold at least one name and logFileInfo must point to a
            /// readable file, or the call throws.
            /// </summary>
            public string Create(FileInfo logFileInfo, string messagePrefix, string dataExtension)
            {
                if (this.Support == null || this.Manifest == null)
                {
                    return string.Empty;
                }

                var now = DateTime.Now;
                // Parts are not zero-padded and the time parts have no separator, so 14:05:09
                // becomes "1459".
                var dateOfModifiedFile = now.Year + "-" + now.Month + "-" + now.Day + "_" + now.Hour + now.Minute + now.Second;
                // Two messages with the same prefix created within the same second share this
                // path, and the older zip is deleted below.
                var pathToZip = System.IO.Path.Combine(System.IO.Path.GetTempPath(), messagePrefix + dateOfModifiedFile + "-Support.zip");

                if (File.Exists(pathToZip))
                {
                    File.Delete(pathToZip);
                }

                using (var zipFileStream = new FileStream(pathToZip, FileMode.Create, FileAccess.Write))
                {
                    using (var archive = new ZipArchive(zipFileStream, ZipArchiveMode.Create, false))
                    {
                        // We copy the manifest and support data into the zip file,
                        // named after their types with the given file extension
                        CopyObjectToZipEntry(this.Manifest, this.Manifest.Path, dataExtension, archive);
                        CopyObjectToZipEntry(this.Support, this.Support.Path, dataExtension, archive);

                        //Archive log file
                        var zipArchiveEntry = archive.CreateEntry(this.Manifest.Attachments[0], CompressionLevel.Optimal);
                        // FileShare.ReadWrite lets the log be read while the logger still writes
                        // to it.
                        using var logFileStream = File.Open(logFileInfo.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                        using var entryStream = zipArchiveEntry.Open();
                        logFileStream.CopyTo(entryStream);
                    }
                }

                return pathToZip;
            }
        }

        /// <summary>
        /// Initializes Groups in the constructor, so a fresh instance serializes it as an empty
        /// array rather than null.
        /// </summary>
        public class Support
        {
            /// <summary>
            /// Serialized under the JSON key "$schema".
            /// </summary>
            [JsonProperty("$schema")]
            public string Schema { get; set; }

            public Guid Id { get; set; }

            public DateTime Time { get; set; }

            public Client Client { get; set; }

            public User User { get; set; }

            public List<Group> Groups { get; set; }

            /// <summary>
            /// Folder inside the zip for this object's entry; excluded from the JSON.
            /// </summary>
            [JsonIgnore]
            public string Path { get; set; } = string.Empty;

            public Support()
            {
                this.Groups = new List<Group>();
            }
        }

        /// <summary>
        /// Create reads Attachments[0] as the entry name of the archived log file.
        /// </summary>
        public class Manifest
        {
            [JsonProperty("$schema")]
            public string Schema { get; set; }

            public Guid Id { get; set; }

            public DateTime Time { get; set; }

            public string Kind { get; set; }

            public Client Client { get; set; }

            public Device Device { get; set; }

            public User User { get; set; }

            public string Subject { get; set; }

            public string Message { get; set; }

            public List<string> Documents { get; set; }

            public List<string> Attachments { get; set; }

            public List<Group> Groups { get; set; }

            [JsonIgnore]
            public string Path { get; set; } = string.Empty;

            /// <summary>
            /// Starts every list empty, so each one serializes as [] rather than null.
            /// </summary>
            public Manifest()
            {
                this.Groups = new List<Group>();
                this.Documents = new List<string>();
                this.Attachments = new List<string>();
            }
        }

        public class Device
        {
            public Guid Id { get; set; }
        }

        public class Client
        {
            public string Name { get; set; }

            public string Version { get; set; }

            public string OperatingSystem { get; set; }
        }

        public class User
        {
            public string Id { get; set; }

            public string Name { get; set; }

            public string Email { get; set; }
        }

        public class Group
        {
            public string Id { get; set; }

            public string Name { get; set; }

            public string Kind { get; set; }
        }
    }
}
