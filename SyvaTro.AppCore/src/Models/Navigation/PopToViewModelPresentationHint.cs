/*
 * MvvmCross presentation hint carrying the view model names passed as params arguments. The array
 * is stored as given.
 */
using MvvmCross.ViewModels;

namespace SyvaTro.AppCore.Models.Navigation
{
    public class PopToViewModelPresentationHint : MvxPresentationHint
    {
        public PopToViewModelPresentationHint(params string[] viewModelNames) : base()
        {
            this.ViewModelNames = viewModelNames;
        }

        public string[] ViewModelNames { get; }
    }
}
