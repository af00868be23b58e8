/*
 * An image reference by URI string with its width and height.
 */
namespace SyvaTro.Api.Range.Abstractions.Models.Assets.CourseMetadata
{
    public class Image
    {
        public string Uri { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }
    }
}
