/*
 * Immutable card holding an image name, a header and a body text, all set once in the constructor
 * and read by the what's-new pager.
 */
using SyvaTro.DrivingRangeApp.Resources;

#nullable enable

namespace SyvaTro.DrivingRangeApp.ViewModels.MainScreen
{
    public class InfoCard
    {
        public string ImageName { get; }

        public string HeaderText { get; }

        public string BodyText { get; }

        public InfoCard(string imageName, string headerText, string bodyText)
        {
            ImageName = imageName;
            HeaderText = headerText;
            BodyText = bodyText;
        }
    }
}
