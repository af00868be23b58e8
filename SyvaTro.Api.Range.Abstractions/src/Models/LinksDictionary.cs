/*
 * A dictionary whose indexer turns a missing key into an exception that carries that key.
 */
using System;
using System.Collections.Generic;

namespace SyvaTro.Api.Range.Abstractions.Models
{
    public class ApiLinkKeyNotFoundException<TKey> : KeyNotFoundException
    {
        public TKey Key { get; }

        public ApiLinkKeyNotFoundException(TKey key, string message, Exception innerException) :
            base(message, innerException) => this.Key = key;
    }

    public class LinksDictionary<TKey, TVal> : Dictionary<TKey, TVal>
    {
        /// <summary>
        /// This indexer hides the base one rather than overriding it, so it applies only through a
        /// LinksDictionary-typed reference. Through a Dictionary or IDictionary reference, a plain
        /// KeyNotFoundException is thrown instead. TryGetValue and ContainsKey avoid the exception
        /// entirely.
        /// </summary>
        public new TVal this[TKey key]
        {
            get
            {
                try
                {
                    return base[key];
                }
                catch (KeyNotFoundException e)
                {
                    throw new ApiLinkKeyNotFoundException<TKey>(key, $"{key} was not found in the api link map.",
                        e.InnerException);
                }
            }
            // Adds or replaces the entry, as the base indexer does.
            set => base[key] = value;
        }
    }
}
