/*
 * Defines two serializable exceptions that carry extra context beyond the message: a course name
 * with a hole number and hole count, or a site id. Each class writes its extra properties into
 * SerializationInfo under their property names in GetObjectData, and its private serialization
 * constructor reads them back under the same names, so the two methods must change together
 * whenever a property is added or renamed.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace SyvaTro.DrivingRangeApp.Exceptions
{
    [Serializable]
    public sealed class CourseReportMetadataException : Exception
    {
        public string CourseName { get; set; }
        public int HoleNumber { get; set; }
        public int HoleCount { get; set; }

        public CourseReportMetadataException(string message, string courseName, int holeNumber, int holeCount) : base(message)
        {
            CourseName = courseName;
            HoleNumber = holeNumber;
            HoleCount = holeCount;
        }

        /// <summary>
        /// Only a serialization formatter calls this constructor; if info lacks one of these names,
        /// the Get calls throw.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        private CourseReportMetadataException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            CourseName = info.GetString(nameof(CourseName));
            HoleNumber = info.GetInt32(nameof(HoleNumber));
            HoleCount = info.GetInt32(nameof(HoleCount));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(nameof(CourseName), CourseName);
            info.AddValue(nameof(HoleNumber), HoleNumber);
            info.AddValue(nameof(HoleCount), HoleCount);

            // The base call adds the message, stack trace and the rest of the Exception state
            // after the custom values.
            base.GetObjectData(info, context);
        }
    }

    [Serializable]
    public sealed class CourseNoHitAreasFoundException : Exception
    {
        public string SiteId { get; }

        /// <summary>
        /// For methodName "LoadHoles" and siteId "A1" the message reads "LoadHoles: No hit areas
        /// found on SiteId 'A1'".
        /// </summary>
        public CourseNoHitAreasFoundException(string methodName, string siteId) : base($"{methodName}: No hit areas found on SiteId '{siteId}'")
        {
            SiteId = siteId;
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        private CourseNoHitAreasFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            SiteId = info.GetString(nameof(SiteId));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(nameof(SiteId), SiteId);

            base.GetObjectData(info, context);
        }
    }
}
