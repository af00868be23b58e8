/*
 * Tablet variant of the game-result pager. It only reassigns CloseCommand after the base
 * constructor runs, again closing this view model through the navigation service.
 */
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using SyvaTro.AppCore.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.ViewModels.Activities
{
	public class ActivityGameResultTabletViewModel : ActivityGameResultViewModel
	{
		public ActivityGameResultTabletViewModel(IQuavitoEventService eventService, IMvxNavigationService navigationService, IMvxViewModelLocator viewModelLocator) : base(eventService, navigationService, viewModelLocator)
		{
			CloseCommand = new MvxAsyncCommand(() => NavigationService.Close(this));
		}
	}
}
