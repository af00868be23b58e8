/*
 * Wraps a reduced-accuracy string array that AmericanFootball and Soccer measurements forward to.
 */
namespace SyvaTro.Api.Data.AmericanFootball
{
    public class DataQuality
    {
        public string[] ReducedAccuracy { get; set; }
    }
}
