/*
 * Marker hint with no data; its type alone asks to close and show the main screen.
 */
using MvvmCross.ViewModels;

namespace SyvaTro.DrivingRangeApp.Navigation
{
    public class MvxCloseAndShowMainScreenPresentationHint : MvxPresentationHint
    {
    }
}
