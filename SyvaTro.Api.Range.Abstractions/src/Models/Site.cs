/*
 * Describes a site as returned in JSON: its ids, display text, image and 3D model download URLs,
 * bay and ball type, contact methods, normalization, timeouts in seconds, and feature flags. It
 * derives from Link, so every site also carries a method, an href and a templated flag.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace SyvaTro.Api.Range.Abstractions.Models
{
    public class Site : Link
    {
        /// <summary>
        /// Required.AllowNull makes Json.NET throw on deserialization when "id" is absent, while an
        /// explicit null is accepted; "facilityId" follows the same rule.
        /// </summary>
        [JsonProperty("id", Required = Required.AllowNull)]
        public string Id { get; set; }

        [JsonProperty("facilityId", Required = Required.AllowNull)]
        public string FacilityId { get; set; }

        [JsonProperty("displayName")]
        public string DisplayName { get; set; }

        [JsonProperty("descriptionBody")]
        public string DescriptionBody { get; set; }

        [JsonProperty("imageUrl")]
        public string ImageUrl { get; set; }

        [JsonProperty("facilityImageUrl")]
        public string FacilityImageUrl { get; set; }

        [JsonProperty("sponsorImageUrl")]
        public string SponsorImageUrl { get; set; }

        [JsonProperty("sceneModelDaeDownloadUrl")]
        public string SceneModelDaeDownloadUrl { get; set; }

        [JsonProperty("sceneModelScnDownloadUrl")]
        public string SceneModelScnDownloadUrl { get; set; }

        [JsonProperty("sceneModelObjDownloadUrl")]
        public string SceneModelObjDownloadUrl { get; set; }

        [JsonProperty("modelTransformationDownloadUrl")]
        public string ModelTransformationDownloadUrl { get; set; }

        [JsonProperty("modelCameraDownloadUrl")]
        public string ModelCameraDownloadUrl { get; set; }

        [JsonProperty("bayType")]
        public string BayType { get; set; }

        [JsonProperty("ballType")]
        public string BallType { get; set; }

        [JsonProperty("contactMethods")]
        public List<SiteContactMethod> ContactMethods { get; set; }

        [JsonProperty("normalization")]
        public SiteNormalization Normalization { get; set; }

        /// <summary>
        /// Timeouts are whole seconds held in long fields, and a missing value becomes 0. For
        /// example, TimeSpan.FromSeconds on a value of 900 gives 00:15:00.
        /// </summary>
        [JsonProperty("idleSessionTimeoutTotalSeconds")]
        public long IdleSessionTimeoutTotalSeconds { get; set; }

        [JsonProperty("bayClaimTimeoutTotalSeconds")]
        public long BayClaimTimeoutTotalSeconds { get; set; }

        [JsonProperty("sessionExpirationAlertTotalSeconds")]
        public long SessionExpirationAlertTotalSeconds { get; set; }

        [JsonProperty("idlePreSessionTimeoutTotalSeconds")]
        public long IdlePreSessionTimeoutTotalSeconds { get; set; }

        /// <summary>
        /// These flags default to false when absent from the JSON, so a missing field reads the
        /// same as an explicit false.
        /// </summary>
        [JsonProperty("isSiteActive")]
        public bool IsSiteActive { get; set; }

        [JsonProperty("isSiteOpen")]
        public bool IsSiteOpen { get; set; }

        [JsonProperty("isVirtualGolfEnabled")]
        public bool IsVirtualGolfEnabled { get; set; }

        [JsonProperty("isMembershipRequired")]
        public bool IsMembershipRequired { get; set; }

        [JsonProperty("isVirtualGolfMembershipRequired")]
        public bool IsVirtualGolfMembershipRequired { get; set; }
    }
}
