/*
 * Base for data types that carry extra named values in a settable dictionary.
 */
using System.Collections.Generic;

namespace SyvaTro.Api.Data
{
    public abstract class ExtensibleData : IExtensibleData
    {
        /// <summary>
        /// Nothing here assigns it, so it is null until a caller sets it.
        /// </summary>
        public IDictionary<string, object> Data { get; set; }
    }
}
