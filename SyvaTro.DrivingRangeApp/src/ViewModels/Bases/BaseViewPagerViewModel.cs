/*
 * Base for view models that host a pager of child pages. ChildViewModels holds the pages, and
 * subclasses assign them.
 */
using SyvaTro.AppCore.Services.Interfaces;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace SyvaTro.DrivingRangeApp.ViewModels.Bases
{
    public abstract class BaseViewPagerViewModel : BaseViewModel, IBaseViewPagerViewModel
    {
        private BaseViewPagerChildViewModel[] _childViewModels;
        public BaseViewPagerChildViewModel[] ChildViewModels
        {
            get => _childViewModels;
            // SetProperty raises a change only when a different array is assigned. Changing
            // elements inside the current array raises nothing.
            protected set => SetProperty(ref _childViewModels, value);
        }

        #region Constructors
    protected BaseViewPagerViewModel(IQuavitoEventService eventService, IMvxNavigationService navigationService) : base(eventService, navigationService)
        {
        }
        #endregion
    }

    /// <summary>
    /// Parameterized pager base; the event service is required, as the base constructor subscribes
    /// through it, while the navigation service defaults to null.
    /// </summary>
    public abstract class BaseViewPagerViewModel<TParameter> : BaseViewPagerViewModel, IMvxViewModel<TParameter>
        where TParameter : class
    {
        public abstract void Prepare(TParameter parameter);

        #region Constructors
        protected BaseViewPagerViewModel(IQuavitoEventService eventService, IMvxNavigationService navigationService = null) : base(eventService, navigationService)
        {
        }
        #endregion
    }
}
