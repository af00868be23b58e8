/*
 * Carries a semantic version as plain data: major, minor and patch numbers, prerelease and build
 * strings, and comparison-related values such as compareTo and precedenceMatches. These are
 * properties read from or written to JSON, and no comparison is computed here. change nests
 * another SemVersion.
 */
using Newtonsoft.Json;

namespace SyvaTro.Api.Range.Gql
{
    public class SemVersion
    {
        [JsonProperty(PropertyName = "change")]
        public SemVersion change { get; set; }

        [JsonProperty(PropertyName = "compareTo")]
        public int compareTo { get; set; }

        [JsonProperty(PropertyName = "precedenceMatches")]
        public bool precedenceMatches { get; set; }

        [JsonProperty(PropertyName = "compareByPrecedence")]
        public int compareByPrecedence { get; set; }

        [JsonProperty(PropertyName = "major")]
        public int major { get; set; }

        [JsonProperty(PropertyName = "minor")]
        public int minor { get; set; }

        [JsonProperty(PropertyName = "patch")]
        public int patch { get; set; }

        [JsonProperty(PropertyName = "prerelease")]
        public string prerelease { get; set; }

        [JsonProperty(PropertyName = "build")]
        public string build { get; set; }
    }
}
