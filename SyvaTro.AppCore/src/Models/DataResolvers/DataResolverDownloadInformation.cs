/*
 * Value type describing one download: the URL, an optional custom cache key, a file name, whether
 * disk caching is allowed and how long the cached copy stays valid. The setters are internal, so
 * code outside the assembly can only read these values.
 */
using System;

namespace SyvaTro.AppCore.Models.DataResolvers
{
    public struct DataResolverDownloadInformation
    {
        public DataResolverDownloadInformation(string url, string customCacheKey, string fileName, bool allowDiskCaching, TimeSpan cacheValidity) : this()
        {
            Url = url;
            CustomCacheKey = customCacheKey;
            FileName = fileName;
            AllowDiskCaching = allowDiskCaching;
            CacheValidity = cacheValidity;
        }

        public string Url { get; internal set; }

        public string CustomCacheKey { get; internal set; }

        public string FileName { get; internal set; }

        public bool AllowDiskCaching { get; internal set; }

        public TimeSpan CacheValidity { get; internal set; }
    }
}
