/*
 * Runs the what's-new pager. On first appearance it loads cards from the repository on the task
 * pool, stores them, and posts a list state and then a pager state to one observable that the view
 * reads through WhatsNewState(). Paging, either through UpdateSelectedIndex or through
 * ShowNextCommand, moves _selectedIndex and reposts the pager state; on the last card the next
 * command closes the screen instead. Where closing leads depends on whether the screen was opened
 * from settings, on the platform and on the sign-in state.
 */
using MvvmCross.Binding.Extensions;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Interfaces;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Models.WhatsNew;
using SyvaTro.DrivingRangeApp.Navigation;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Shared.Services.Interfaces;
using SyvaTro.DrivingRangeApp.UseCases;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding;

namespace SyvaTro.DrivingRangeApp.ViewModels.MainScreen
{
    public class WhatsNewViewModel : BaseViewModel<WhatsNewViewModel.Parameters>
    {
        public IMvxCommand ShowNextCommand { get; }
        public IMvxAsyncCommand CloseCommand { get; }

        /// <summary>
        /// Carries both the list state and the pager states, in the order they are posted.
        /// </summary>
        private readonly MutableObservableData<WhatsNewState> _whatsNewState = new MutableObservableData<WhatsNewState>();


        private readonly IsUserSignedInUseCase _isUserSignedInUseCase;
        private readonly IWhatsNewRepository _whatsNewRepository;
        private readonly INavigationProvider _navigationProvider;
        private readonly IsAndroidUseCase _isAndroidUseCase;

        private IEnumerable<InfoCard> _infoCards;
        private int _selectedIndex;
        private bool _isFromSettings;

        public WhatsNewViewModel(IsUserSignedInUseCase isUserSignedInUseCase,
                                 IQuavitoEventService eventService,
                                 IMvxNavigationService navigationService,
                                 IWhatsNewRepository whatsNewRepository,
                                 INavigationProvider navigationProvider,
                                 IsAndroidUseCase isAndroidUseCase)
            : base(eventService, navigationService)
        {
            _isUserSignedInUseCase = isUserSignedInUseCase;
            _whatsNewRepository = whatsNewRepository;
            _navigationProvider = navigationProvider;
            _isAndroidUseCase = isAndroidUseCase;

            ShowNextCommand = new MvxCommand(DoShowNextCardCommand);
            CloseCommand = new MvxAsyncCommand(NavigateTo);
        }

        public override void Prepare(Parameters parameter)
        {
            // A null parameter is treated as not opened from settings.
            _isFromSettings = parameter?.IsFromSettings ?? false;
        }

        protected override void ViewAppearingInitially()
        {
            base.ViewAppearingInitially();

            // Each emission from the repository replaces the cards and resets the view with a list
            // state followed by a pager state for the current index.
            _whatsNewRepository.GetWhatsNewCards(_isFromSettings)
                               .SubscribeOn(RxApp.TaskpoolScheduler)
                               .Subscribe(infoCards =>
                               {
                                   _infoCards = infoCards;
                                   _whatsNewState.PostValue(new SyvaTro.DrivingRangeApp.Models.WhatsNew.WhatsNewState.WhatsNewListState(_infoCards));
                                   UpdatePagerState();
                               });
        }

        public void UpdateSelectedIndex(int selectedIndex)
        {
            // Skips reposting when the view reports the index it already shows.
            if (_selectedIndex == selectedIndex)
            {
                return;
            }

            _selectedIndex = selectedIndex;
            UpdatePagerState();
        }

        private void DoShowNextCardCommand()
        {
            // With three cards the indices run from 0 to 2: from 0 or 1 this advances, and from 2
            // it runs CloseCommand.
            if (_selectedIndex < _infoCards.Count() - 1)
            {
                _selectedIndex++;
                UpdatePagerState();
            }
            else
            {
                CloseCommand.Execute();
            }
        }

        private void UpdatePagerState()
        {
            // The arrow shows on every card but the last; for example, with three cards index 2
            // gives no arrow and the Continue label, while index 1 gives Next.
            var showNextArrow = _selectedIndex != _infoCards.Count() - 1;
            var buttonText = showNextArrow ? Strings.ButtonTextNext : Strings.Continue;

            _whatsNewState.PostValue(new SyvaTro.DrivingRangeApp.Models.WhatsNew.WhatsNewState.WhatsNewPagerState(_selectedIndex,
                                                                          buttonText,
                                                                          Strings.ButtonTextSkip,
                                                                          showNextArrow));
        }

        private Task NavigateTo()
        {
            // From settings the screen just goes back: on Android by popping to root and finishing
            // the activity, elsewhere by closing this view model.
            if (_isFromSettings)
            {
                if (_isAndroidUseCase.Run())
                {
                    return NavigationService.ChangePresentation(new MvxPopToRootPresentationHint
                    {
                        FinishActivityOnPop = true
                    });
                }
                else
                {
                    return NavigationService.Close(this);
                }
            }
            else
            {
                // From the first-launch flow, a signed-in user goes to the main activity and
                // anyone else to the get-started screen.
                if (_isUserSignedInUseCase.Run())
                {
                    return _navigationProvider.NavigateToMainActivity();
                }
                else
                {
                    return NavigationService.Navigate<GetStartedViewModel>();
                }
            }

        }

        public class Parameters
        {
            public bool IsFromSettings { get; set; }
        }

        /// <summary>
        /// Hands out the mutable state holder typed as ObservableData for the view to observe.
        /// </summary>
        public ObservableData<WhatsNewState> WhatsNewState() => _whatsNewState;
    }
}
