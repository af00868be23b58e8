/*
 * Describes one requirement whose minimum application version is given three ways: as a plain
 * string, as a padded string and as a SemVersion object. The three are kept side by side with no
 * check that they agree.
 */
using Newtonsoft.Json;

namespace SyvaTro.Api.Range.Gql
{
    public class Requirement
    {
        [JsonProperty(PropertyName = "kind")]
        public string kind { get; set; }

        [JsonProperty(PropertyName = "applicationId")]
        public string applicationId { get; set; }

        [JsonProperty(PropertyName = "applicationVersionMinimum")]
        public string applicationVersionMinimum { get; set; }

        [JsonProperty(PropertyName = "applicationPaddedVersionMinimum")]
        public string applicationPaddedVersionMinimum { get; set; }

        [JsonProperty(PropertyName = "appMinVersion")]
        public SemVersion appMinVersion { get; set; }
    }
}
