/*
 * A named height value with an id, listed in Course.Heights.
 */
namespace SyvaTro.Api.Range.Abstractions.Models.Assets.CourseMetadata
{
    public class Offset
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public double Height { get; set; }
    }
}
