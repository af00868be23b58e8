/*
 * Holds the settings for a data resolver: cache type, disk caching, cache duration, retry count
 * and delay, HTTP timeouts and read buffer size, and content types listed as invalid. Most
 * settings get defaults where they are declared.
 */
using System;

namespace SyvaTro.AppCore.Models.DataResolvers
{
    public class DataResolverConfiguration
    {
        public string CustomCacheKey { get; set; }

        public bool AllowDiskCaching { get; set; }

        public CacheType CacheType { get; set; }

        public TimeSpan DiskCacheDuration { get; set; } = TimeSpan.FromDays(30);

        public TimeSpan DelayBetweenRetry { get; set; } = TimeSpan.FromSeconds(1);

        public bool TryToReadDiskCacheDurationFromHttpHeaders { get; set; } = true;

        public int RetryCount { get; set; } = 3;

        public string[] InvalidContentTypes { get; set; } = { "text/html", "application/json", "audio/", "video/", "message" };

        public int HttpHeadersTimeoutInSeconds { get; set; } = 3;

        public int HttpReadTimeout { get; set; } = 15;

        public int HttpReadBufferSize { get; set; } = 8 * 1024;

        public string DiskCachePath { get; set; }

        public bool VerboseLogging { get; set; }
        
        public DataResolverConfiguration(CacheType cacheType = CacheType.All)
        {
            CacheType = cacheType;

            // AllowDiskCaching is computed only here, true only for CacheType.All or
            // CacheType.Disk. Changing CacheType later does not update it, but the property can
            // still be set directly.
            AllowDiskCaching = CacheType == CacheType.All || CacheType == CacheType.Disk;
        }
    }
}
