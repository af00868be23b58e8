/*
 * Reports a mismatch between the site ID that was expected and the one actually received, and puts
 * both in the message. The private constructor and GetObjectData carry both IDs through
 * serialization under their property names.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace SyvaTro.DrivingRangeApp.Exceptions
{
    [Serializable]
    public sealed class SiteIdChangedException : Exception
    {
        public string ExpectedSiteId { get; }
        public string ActualSiteId { get; }

        public SiteIdChangedException(string expectedSiteId, string actualSiteId) : base($"Expected siteId: {expectedSiteId} but got: {actualSiteId}")
        {
            ExpectedSiteId = expectedSiteId;
            ActualSiteId = actualSiteId;
        }
        
        /// <summary>
        /// Reads back the two IDs under the names that GetObjectData stores.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        private SiteIdChangedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            ExpectedSiteId = info.GetString(nameof(ExpectedSiteId));
            ActualSiteId = info.GetString(nameof(ActualSiteId));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(nameof(ExpectedSiteId), ExpectedSiteId);
            info.AddValue(nameof(ActualSiteId), ActualSiteId);
            base.GetObjectData(info, context);
        }
    }
}
