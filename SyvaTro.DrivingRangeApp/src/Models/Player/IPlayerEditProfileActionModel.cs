/*
 * Pairs a label text with an async MvvmCross command for one profile edit action.
 */
using MvvmCross.Commands;

namespace SyvaTro.DrivingRangeApp.Models.Player
{
    public interface IPlayerEditProfileActionModel
    {
        string Text { get; set; }
        IMvxAsyncCommand ActionCommand { get; set; }
    }
}
