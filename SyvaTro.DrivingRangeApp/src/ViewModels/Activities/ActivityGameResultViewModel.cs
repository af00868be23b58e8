/*
 * Hosts the game-result screen as a pager with a leaderboard child and an overview child, both
 * created in Prepare from the same parameter. The title comes from the type id, and the formatted
 * title puts the game name and the activity date on two lines. ShowChildViewModelsCommand
 * navigates to all children concurrently. When the view appears in demo mode, a result that is not
 * a demo closes itself.
 */
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Linq;
using System.Threading.Tasks;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.ViewModels.Activities
{
	public class ActivityGameResultViewModel : BaseViewPagerViewModel<ActivityGameResultParameter>
	{
		#region Fields

		private readonly IMvxViewModelLocator _viewModelLocator;

		#endregion

		public ActivityGameResultViewModel(IQuavitoEventService eventService, IMvxNavigationService navigationService, IMvxViewModelLocator viewModelLocator) : base(eventService, navigationService)
		{
			_viewModelLocator = viewModelLocator;

			ShowChildViewModelsCommand = new MvxAsyncCommand(DoShowChildViewModelsCommand);
			CloseCommand = new MvxAsyncCommand(() => NavigationService.Close(this));
		}

		#region Properties

		public ActivityGameResultParameter Parameters { get; private set; }

		private string _formattedTitle;

		public string FormattedTitle
		{
			get => _formattedTitle;
			set => SetProperty(ref _formattedTitle, value);
		}

		public ActivityGameResultLeaderboardViewModel LeaderboardViewModel { get; private set; }

		public ActivityGameResultOverviewViewModel OverviewViewModel { get; private set; }

		public override void Prepare(ActivityGameResultParameter parameter)
		{
			Parameters = parameter;
			ViewTitle = ActivityTypeId.NameFromId(parameter.Type);
			// The date uses the DateTime part of the offset, with the day first, then the month,
			// then the four-digit year.
			FormattedTitle = $"{parameter.GameTemplate.GameName}{Environment.NewLine}{parameter.ActivityDate.DateTime:dd/MM/yyyy}";
			LeaderboardViewModel = _viewModelLocator.CreateViewModel<ActivityGameResultLeaderboardViewModel, ActivityGameResultParameter>(parameter);
			OverviewViewModel = _viewModelLocator.CreateViewModel<ActivityGameResultOverviewViewModel, ActivityGameResultParameter>(parameter);
			// The array order sets the pager order: leaderboard first, overview second.
			ChildViewModels = new BaseViewPagerChildViewModel[]
			{
				LeaderboardViewModel,
				OverviewViewModel
			};
		}

		#endregion

		#region Commands

		public IMvxAsyncCommand ShowChildViewModelsCommand { get; }

		public IMvxAsyncCommand CloseCommand { get; protected set; }

		#endregion

		#region Command Methods

		/// <summary>
		/// Starts every navigation at once and completes only when all of them finish.
		/// </summary>
		private Task DoShowChildViewModelsCommand() => Task.WhenAll(ChildViewModels.Select(vm => NavigationService.Navigate(vm)));

		/// <summary>
		/// Async void, so a failure in Close is not observed by the caller. Parameters must already
		/// be set by Prepare, and the "DEMO" check is case-sensitive.
		/// </summary>
		public override async void ViewAppeared()
		{
			base.ViewAppeared();
			if (DemoModeEnabled && Parameters.Kind != "DEMO")
			{
				await NavigationService.Close(this);
			}
		}

		#endregion
	}
}
