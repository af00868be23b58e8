/*
 * Labels tying a view to a bay, target, angle and resolution; every one is a string, including
 * Angle.
 */
namespace SyvaTro.Api.Range.Abstractions.Models.Assets.CourseMetadata
{
    public class Tags
    {
        public string BayId { get; set; }

        public string BayName { get; set; }

        public string TargetId { get; set; }

        public string TargetName { get; set; }

        public string Angle { get; set; }

        public string ResolutionId { get; set; }
    }
}
