/*
 * Carries the outcome of resolving data: a stream and a LoadingResult, plus a path, file path and
 * cache keys that are filled in later through internal setters. BaseKey picks one of those values
 * as the key. The generic subclass holds a decoded native container instead of a stream and passes
 * Stream.Null to the base.
 */
using System.IO;

namespace SyvaTro.AppCore.Models.DataResolvers
{
    public class DataResolverResult
    {
        public DataResolverResult(Stream stream, LoadingResult loadingResult)
        {
            Stream = stream;
            LoadingResult = loadingResult;
        }

        public Stream Stream { get; internal set; }

        public LoadingResult LoadingResult { get; internal set; }

        public string Path { get; private set; }
        
        public string FilePath { get; private set; }

        public string CacheKey { get; private set; }

        public string UserCustomCacheKey { get; private set; }

        internal string BaseKey
        {
            get
            {
                // A non-empty user key always wins over the other keys.
                if (!string.IsNullOrEmpty(UserCustomCacheKey))
                    return UserCustomCacheKey;

                // Otherwise the first non-null value is used. For example, with Path null and
                // FilePath "a" the key is "a". An empty Path is still returned, because ?? skips
                // only null.
                return Path ?? FilePath ?? CacheKey;
            }
        }

        internal void SetPath(string path)
        {
            Path = path;
        }

        internal void SetFilePath(string filePath)
        {
            FilePath = filePath;
        }

        internal void SetKey(string cacheKey, string userCustomCacheKey)
        {
            CacheKey = cacheKey;
            UserCustomCacheKey = userCustomCacheKey;
        }
    }

    public class DataResolverResult<TNativeImageContainer> : DataResolverResult
    {
        public DataResolverResult(TNativeImageContainer decoded, LoadingResult loadingResult) : base(Stream.Null, loadingResult)
        {
            Decoded = decoded;
        }

        public TNativeImageContainer Decoded { get; set; }
    }
}
