/*
 * MvvmCross presentation hint with no data of its own, so its type alone is the message.
 */
using MvvmCross.ViewModels;

namespace SyvaTro.AppCore.Models.Navigation
{
    public class PopViewModelPresentationHint : MvxPresentationHint
    {
        public PopViewModelPresentationHint() : base()
        {}
    }
}
