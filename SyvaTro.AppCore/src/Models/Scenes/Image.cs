/*
 * Value type describing an image: its URI, width and height, aspect ratio, optional supersample
 * and thumbnail factors, a resolution factor and a thumbnail URI. Every property is settable.
 */
namespace SyvaTro.AppCore.Models.Scenes
{
    /// <summary>
    /// See <see cref="IImage"/> for doc.
    /// </summary>
    public struct Image : IImage
    {
        public string Uri { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public float AspectRatio { get; set; }

        public float? SupersampleFactor { get; set; }

        public ResolutionFactor ResolutionFactor { get; set; }

        public float? ThumbnailFactor { get; set; }

        public string ThumbUri { get; set; }
    }
}
