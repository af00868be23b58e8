/*
 * Parameterized base for web page screens. It has a Link and an IsLoading flag that starts as
 * true. Unlike the non-generic base, it has no Title. IsLoading has a public setter, so code
 * outside the view model can clear it. Setters raise changes unconditionally, and CloseCommand
 * closes through NavigationService, building a new command on each read.
 */
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.AppCore.Services.Interfaces;
using MvvmCross.Navigation;
using MvvmCross.Commands;

namespace SyvaTro.DrivingRangeApp.ViewModels.Bases
{
    public abstract class BaseWebViewModel<TParameter> : BaseViewModel<TParameter>
        where TParameter : class
    {
        #region Private variables
        private string _link;
        private bool _isLoading;
        #endregion

        #region Constructors
        protected BaseWebViewModel(IQuavitoEventService eventService, IMvxNavigationService navigationService) : base(eventService,
            navigationService)
        {
            IsLoading = true;
        }
        #endregion

        #region Public properties
        public string Link
        {
            get => _link;
            protected set
            {
                _link = value;
                RaisePropertyChanged(() => Link);
            }
        }

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                RaisePropertyChanged(() => IsLoading);
            }
        }
        #endregion

        #region Commands
        public IMvxAsyncCommand CloseCommand => new MvxAsyncCommand(() =>
            NavigationService.Close(this));
        #endregion
    }
}
