/*
 * Adds an MvvmCross navigation parameter to BaseViewModel. Subclasses implement Prepare, which
 * navigation calls with the parameter before Initialize.
 */
using SyvaTro.AppCore.Services.Interfaces;
using MvvmCross.ViewModels;
using MvvmCross.Navigation;

namespace SyvaTro.DrivingRangeApp.ViewModels.Bases
{
    public abstract class BaseViewModel<TParameter> : BaseViewModel, IMvxViewModel<TParameter>
        where TParameter : class
    {
        public abstract void Prepare(TParameter parameter);

        #region Constructors
        protected BaseViewModel(IQuavitoEventService eventService, IMvxNavigationService navigationService) : base(eventService, navigationService)
        {
        }
        #endregion
    }
}
