/*
 * Holds a banner's text and how long it is shown.
 */
namespace SyvaTro.DrivingRangeApp.Models.Shared
{
    public class BannerInfo
    {
        public string Text { get; set; }
        public int Duration { get; set; }

        public BannerInfo() { }
    }
}
