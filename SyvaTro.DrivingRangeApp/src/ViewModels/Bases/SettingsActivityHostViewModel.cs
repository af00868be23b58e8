/*
 * Plain MvvmCross view model holding whether a picture is being taken.
 */
using MvvmCross.ViewModels;

namespace SyvaTro.DrivingRangeApp.ViewModels.Bases
{
    public class SettingsActivityHostViewModel : MvxViewModel
    {
        public bool IsTakingPicture { get; set; }

    }
}
