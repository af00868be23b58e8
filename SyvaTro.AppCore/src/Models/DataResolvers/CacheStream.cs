/*
 * Bundles a stream with two more values set once in the constructor: whether it came from the disk
 * cache, and its file path.
 */
using System.IO;

namespace SyvaTro.AppCore.Models.DataResolvers
{
    public class CacheStream
    {
        public CacheStream(Stream stream, bool retrievedFromDiskCache, string filePath)
        {
            Stream = stream;
            RetrievedFromDiskCache = retrievedFromDiskCache;
            FilePath = filePath;
        }

        public Stream Stream { get; }

        public bool RetrievedFromDiskCache { get; }

        public string FilePath { get; }
    }
}
