/*
 * Pairs a file name with an origin time and a time-to-live; as a readonly struct it is copied by
 * value and fixed once constructed.
 */
using System;

namespace SyvaTro.AppCore.Models.DataResolvers
{
    internal readonly struct CacheEntry
    {
        #region Fields

        public readonly DateTime Origin;

        public readonly TimeSpan TimeToLive;

        public readonly string FileName;

        #endregion Fields

        #region Constructors

        public CacheEntry(DateTime origin, TimeSpan ttl, string fileName)
        {
            Origin = origin;
            TimeToLive = ttl;
            FileName = fileName;
        }

        #endregion Constructors
    }
}
