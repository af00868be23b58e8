/*
 * Describes one hypermedia link: its HTTP method, its target href, and whether it is templated.
 */
namespace SyvaTro.Api.Range.Abstractions.Models
{
    public class Link
    {
        public string Method { get; set; }

        public string Href { get; set; }

        public bool Templated { get; set; }
    }
}
