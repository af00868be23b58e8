/*
 * Base for the pages of a view pager. Each page supplies a title and logo names for its normal and
 * selected states. The generic form adds an MvvmCross parameter through Prepare and lets the
 * navigation service default to null.
 */
using SyvaTro.AppCore.Services.Interfaces;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace SyvaTro.DrivingRangeApp.ViewModels.Bases
{
    public abstract class BaseViewPagerChildViewModel : BaseViewModel
    {
        public abstract string Title { get; }
        public abstract string LogoNormal { get; }
        public abstract string LogoSelected { get; }

        /// <summary>
        /// This is null unless a subclass overrides it.
        /// </summary>
        public virtual string TestIdentifier { get; }

        #region Constructors
        protected BaseViewPagerChildViewModel(IQuavitoEventService eventService, IMvxNavigationService navigationService) : base(eventService, navigationService)
        {
        }
        #endregion
    }

    public abstract class BaseViewPagerChildViewModel<TParameter> : BaseViewPagerChildViewModel, IMvxViewModel<TParameter>
        where TParameter : class
    {
        public abstract void Prepare(TParameter parameter);

        #region Constructors
        protected BaseViewPagerChildViewModel(IQuavitoEventService eventService, IMvxNavigationService navigationService = null) : base(eventService, navigationService)
        {
        }
        #endregion
    }
}
