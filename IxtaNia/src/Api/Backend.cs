using System;
using System.Numerics;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace IxtaNia.Api
{
    /// <summary>
    /// The values are None 0, Lidgren 1 and Syvatro 2, so they can be combined as flags.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    [Flags]
    public enum Backend
    {
        None,
        Lidgren,
        Syvatro
    }
}
