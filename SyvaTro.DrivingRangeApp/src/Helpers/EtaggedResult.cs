/*
 * Pairs an entity tag with a payload that may be left at its default.
 */
namespace SyvaTro.DrivingRangeApp.Helpers
{
    public class EtaggedResult<T>
    {
        public string Etag { get; set; }

        public T Data { get; set; }
    }
}
