/*
 * Derives two numbers from a course's height offsets. The site offset is a purely vertical shift
 * by the "Transform" height. The ground height is the "ReferencePointGround" height measured
 * relative to that shift.
 */
using System.Linq;
using System.Numerics;

namespace SyvaTro.DrivingRangeApp.Models.Courses
{
    public class CourseMetaData
    {
        public Vector3 SiteOffset { get; private set; }

        public float GroundHeight { get; set; }

        public CourseMetaData(Course course)
        {
            SiteOffset = UpdateSiteOffset(course);
            GroundHeight = UpdateGroundHeight(course);
        }

        private Vector3 UpdateSiteOffset(Course course)
        {
            if (course?.Heights is null)
            {
                return Vector3.Zero;
            }

            // Ids are matched exactly, case-sensitively, and only the first match is used.
            var offsetHeight = course.Heights.FirstOrDefault(x => x.Id == "Transform");
            if (offsetHeight is null)
            {
                return Vector3.Zero;
            }

            return new Vector3(0f, offsetHeight.Height, 0f);
        }

        private float UpdateGroundHeight(Course course)
        {
            if (course?.Heights is null)
            {
                return 0f;
            }

            var groundHeight =
                course.Heights.FirstOrDefault(x => x.Id == "ReferencePointGround");
            if (groundHeight is null)
            {
                // Without a ground entry the result is the Transform height itself: Transform 2
                // gives 2, or 0 when there is no Transform entry.
                return UpdateSiteOffset(course).Y;
            }

            // For example, a ground height of 5 and a Transform of 2 give 3.
            return groundHeight.Height - UpdateSiteOffset(course).Y;
        }
    }
}
