/*
 * Signals that a course view of a given ViewType could not be found for a site and resolution. The
 * message names the calling method. The three public constructors add no bay detail, a fixed bay,
 * or a dynamic-bay hit area, and each sets only the properties that case has. The private
 * constructor and GetObjectData carry the values through serialization under their property names.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.DrivingRangeApp.Models.Courses;

namespace SyvaTro.DrivingRangeApp.Exceptions
{
    [Serializable]
    public sealed class CourseViewNotFoundException : Exception
    {
        public ViewType ViewType { get; }
        public string SiteId { get; }
        public Bay Bay { get; }
        public string HitAreaId { get; }
        public string ResolutionId { get; }

        public CourseViewNotFoundException(string methodName, ViewType viewType, string siteId, string resolutionId) : base($"{methodName}: Could not find '{viewType}' on SiteId '{siteId}' for ResolutionId: '{resolutionId}'")
        {
            ViewType = viewType;
            SiteId = siteId;
            ResolutionId = resolutionId;
        }
        
        /// <summary>
        /// The message reads bay.Id and bay.Name, so the bay has to be non-null.
        /// </summary>
        public CourseViewNotFoundException(string methodName, ViewType viewType, string siteId, string resolutionId, Bay bay) : base($"{methodName}: Could not find '{viewType}' on SiteId '{siteId}' for BayId '{bay.Id}' with Bay Name: '{bay.Name}' for ResolutionId: '{resolutionId}'")
        {
            ViewType = viewType;
            SiteId = siteId;
            Bay = bay;
            ResolutionId = resolutionId;
        }
        
        public CourseViewNotFoundException(string methodName, ViewType viewType, string siteId, string resolutionId, string hitAreaId) : base($"{methodName}: Could not find '{viewType}' on SiteId '{siteId}' for Dynamic Bay HitAreadId '{hitAreaId}' for ResolutionId: '{resolutionId}'")
        {
            ViewType = viewType;
            SiteId = siteId;
            HitAreaId = hitAreaId;
            ResolutionId = resolutionId;
        }
        
        /// <summary>
        /// Reads the site, view type, hit area and resolution values back under the names that
        /// GetObjectData uses.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        private CourseViewNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            SiteId = info.GetString(nameof(SiteId));
            ViewType = (ViewType)info.GetValue(nameof(ViewType), typeof(ViewType));
            HitAreaId = info.GetString(nameof(HitAreaId));
            ResolutionId = info.GetString(nameof(ResolutionId));
        }

        /// <summary>
        /// Each value is written under its property name before the base exception's data.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(nameof(SiteId), SiteId);
            info.AddValue(nameof(ViewType), ViewType);
            info.AddValue(nameof(HitAreaId), HitAreaId);
            info.AddValue(nameof(ResolutionId), ResolutionId);
            info.AddValue(nameof(Bay), Bay);
            base.GetObjectData(info, context);
        }
    }
}
