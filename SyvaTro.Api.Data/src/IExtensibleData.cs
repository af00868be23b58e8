/*
 * Lets a data class carry extra key-value pairs beyond its typed properties.
 */
namespace SyvaTro.Api.Data
{
    using System.Collections.Generic;

    public interface IExtensibleData
    {
        IDictionary<string, object> Data { get; set; }
    }
}
