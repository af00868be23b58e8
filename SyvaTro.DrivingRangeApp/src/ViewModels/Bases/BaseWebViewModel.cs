/*
 * Base for screens that show a web page. Subclasses set Title and Link, and IsLoading starts as
 * true from construction. Each setter raises a change even when the value is unchanged.
 * CloseCommand closes the screen through NavigationService.
 */
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.AppCore.Services.Interfaces;
using MvvmCross.Navigation;
using MvvmCross.Commands;

namespace SyvaTro.DrivingRangeApp.ViewModels.Bases
{
    public abstract class BaseWebViewModel : BaseViewModel
    {
        #region Private variables
        private string _title;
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

        #region Properties
        public string Title
        {
            get => _title;
            protected set
            {
                _title = value;
                RaisePropertyChanged(() => Title);
            }
        }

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
            protected set
            {
                _isLoading = value;
                RaisePropertyChanged(() => IsLoading);
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// A new command is created on every read of this property, and running it needs a non-null
        /// NavigationService.
        /// </summary>
        public IMvxAsyncCommand CloseCommand => new MvxAsyncCommand(() =>
            NavigationService.Close(this));
        #endregion
    }
}
