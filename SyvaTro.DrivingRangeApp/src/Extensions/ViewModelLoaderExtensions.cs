/*
 * Creates MvvmCross view models by type, either through the loader with a bare request and no
 * saved state or navigation args, or through the locator with a parameter.
 */
using MvvmCross.ViewModels;

namespace SyvaTro.DrivingRangeApp.Extensions
{
    public static class ViewModelLoaderExtensions
    {

        public static TViewModel CreateViewModel<TViewModel>(this IMvxViewModelLoader viewModelLoader) where TViewModel : class, IMvxViewModel
        {
            // Because of `as`, the result is null when the loaded model is not a TViewModel.
            return viewModelLoader.CreateViewModel(typeof(TViewModel)) as TViewModel;
        }

        public static IMvxViewModel CreateViewModel(this IMvxViewModelLoader viewModelLoader, System.Type type)
        {
            var request = new MvxViewModelRequest( type );

            // only this is possible "LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState, IMvxNavigateEventArgs eventArgs)"
            return viewModelLoader.LoadViewModel(request, null, null);
        }

        public static TViewModel CreateViewModel<TViewModel, TParameter>(this IMvxViewModelLocator viewModelLocator, TParameter parameter)
            where TParameter : class
        {
            // The hard cast throws InvalidCastException if Load returns another type; the three
            // remaining arguments are null.
            return (TViewModel)viewModelLocator.Load( typeof( TViewModel ),
                                                      parameter,
                                                      null,
                                                      null,
                                                      null );
        }
    }
}
