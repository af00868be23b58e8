/*
 * Holds the state of a stream as plain values: read and seek results, capability flags, length and
 * position as strings, and timeouts. It performs no I/O; each member is a property that
 * Newtonsoft.Json fills or writes.
 */
using Newtonsoft.Json;

namespace SyvaTro.Api.Range.Gql
{
    public class Stream
    {
        [JsonProperty(PropertyName = "read")]
        public int read { get; set; }

        [JsonProperty(PropertyName = "seek")]
        public string seek { get; set; }

        [JsonProperty(PropertyName = "readByte")]
        public int readByte { get; set; }

        [JsonProperty(PropertyName = "canRead")]
        public bool canRead { get; set; }

        [JsonProperty(PropertyName = "canSeek")]
        public bool canSeek { get; set; }

        [JsonProperty(PropertyName = "canTimeout")]
        public bool canTimeout { get; set; }

        [JsonProperty(PropertyName = "canWrite")]
        public bool canWrite { get; set; }

        /// <summary>
        /// length and position are strings, so a caller that needs numbers has to parse them.
        /// </summary>
        [JsonProperty(PropertyName = "length")]
        public string length { get; set; }

        [JsonProperty(PropertyName = "position")]
        public string position { get; set; }

        [JsonProperty(PropertyName = "readTimeout")]
        public int readTimeout { get; set; }

        [JsonProperty(PropertyName = "writeTimeout")]
        public int writeTimeout { get; set; }
    }
}
