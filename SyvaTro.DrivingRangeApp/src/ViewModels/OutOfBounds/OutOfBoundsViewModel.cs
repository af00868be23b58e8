/*
 * Runs an out-of-bounds warning screen whose dismiss button stays disabled during a ten-second
 * countdown. Prepare is called by navigation, and again for each OutOfBoundsEvent received on the
 * UI thread while this view model lives. It picks one of two message sets by event type and
 * restarts the countdown. The countdown runs on a background task that writes the remaining
 * seconds into DismissButtonText, then enables the button and shows a final label. Starting a new
 * countdown cancels the previous token. Dismissing clears the session's out-of-bounds flag and
 * closes the screen.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Models.Events.Strokes;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using Strings = SyvaTro.DrivingRangeApp.Resources.Strings;

namespace SyvaTro.DrivingRangeApp.ViewModels.OutOfBounds
{
    public class OutOfBoundsViewModel : BaseViewModel<OutOfBoundsViewModel.OutOfBoundsViewModelParameters>
    {
        private readonly ISessionService _sessionService;
        private CancellationTokenSource _source;
        /// <summary>
        /// Length of the countdown in seconds; it is also the label shown before the first tick.
        /// </summary>
        private const int _countDownStartValue = 10;
        private string _smallMessage;
        private string _bigMessage;
        private string _dismissButtonText;
        private bool _isDismissButtonActive;

        public OutOfBoundsViewModel(IQuavitoEventService eventService,
            ISessionService sessionService,
            IMvxNavigationService navigationService) :
            base(eventService, navigationService)
        {
            _sessionService = sessionService;

            DismissCommand = new MvxCommand(DismissCommandMethod);
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // The subscription token is kept in LonglifeEventTokens, so later events run Prepare
            // again on this same instance.
            LonglifeEventTokens.Add(EventService.GetEvent<OutOfBoundsEvent>().Subscribe(OnOutOfBoundsEvent, ThreadOption.UIThread));
        }

        private void OnOutOfBoundsEvent(OutOfBoundsEventType type)
        {
            Prepare(new OutOfBoundsViewModelParameters()
            {
                EventType = type
            });
        }

        public override void Prepare(OutOfBoundsViewModelParameters parameter)
        {
            switch (parameter.EventType)
            {
                case OutOfBoundsEventType.PleaseBeCareful:
                    StaffWillBeNotified();
                    break;
                case OutOfBoundsEventType.StaffHasBeenNotified:
                    StaffHasBeenNotified();
                    break;
                default:
                    // Any event type other than the two handled ones throws
                    // ArgumentOutOfRangeException.
                    throw new ArgumentOutOfRangeException(nameof(parameter), parameter, "OutOfBoundsEventType is not recognized");
            }
        }

        private void StaffWillBeNotified()
        {
            SmallMessage = Strings.OutOfBoundsStaffWillBeNotified;
            // BigMessage is cleared so text left by an earlier StaffHasBeenNotified event does not
            // stay on screen.
            BigMessage = null;
            // The button is disabled and its label reset to the start value right away, before the
            // background countdown begins.
            IsDismissButtonActive = false;
            DismissButtonText = _countDownStartValue.ToString();

            StartCountdown(Strings.OutOfBoundsWillBeMoreCarefull);
        }

        private void StaffHasBeenNotified()
        {
            SmallMessage = Strings.OutOfBoundsStaffHasBeenNotifiedSmallMessage;
            BigMessage = Strings.OutOfBoundsStaffHasBeenNotifiedBigMessage;
            IsDismissButtonActive = false;
            DismissButtonText = _countDownStartValue.ToString();

            StartCountdown(Strings.OK);
        }

        private void StartCountdown(string lastMessage)
        {
            // Cancelling the previous source makes an earlier loop stop at its next check or
            // delay, instead of writing over the new countdown.
            _source?.Cancel();
            _source = new CancellationTokenSource();
            CancellationToken token = _source.Token;

            Task.Run(() => RunCountdownLoop(lastMessage, token), token);
        }

        /// <summary>
        /// Counts down from 10 to 1 and shows each number for one second, so the labels run 10, 9,
        /// …, 1 over about ten seconds. Afterwards the button becomes active with lastMessage as
        /// its label. A loop cancelled while counting either returns or has Task.Delay throw, and
        /// stops before enabling the button.
        /// </summary>
        private async Task RunCountdownLoop(string lastMessage, CancellationToken cancellationToken)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            for (int i = _countDownStartValue; i > 0; i--)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                DismissButtonText = i.ToString();
                await Task.Delay(TimeSpan.FromSeconds(1), cancellationToken);
            }

            // The button is enabled before its text changes to the final label.
            IsDismissButtonActive = true;
            DismissButtonText = lastMessage;
        }

        public string Title => Strings.OutOfBoundsTitle;

        public string SmallMessage
        {
            get => _smallMessage;
            set => SetProperty(ref _smallMessage, value);
        }

        public string BigMessage
        {
            get => _bigMessage;
            set => SetProperty(ref _bigMessage, value);
        }

        public string DismissButtonText
        {
            get => _dismissButtonText;
            set => SetProperty(ref _dismissButtonText, value);
        }

        public bool IsDismissButtonActive
        {
            get => _isDismissButtonActive;
            set => SetProperty(ref _isDismissButtonActive, value);
        }

        public IMvxCommand DismissCommand { get; }

        private void DismissCommandMethod()
        {
            // The command has no CanExecute, so this check is what makes taps during the countdown
            // do nothing.
            if (IsDismissButtonActive)
            {
                // The session's IsOutOfBoundsShowing flag is reset before the screen is closed.
                _sessionService.IsOutOfBoundsShowing = false;
                NavigationService.Close(this);
            }
        }

        /// <summary>
        /// Navigation parameter that says which of the two warnings to show.
        /// </summary>
        public class OutOfBoundsViewModelParameters
        {
            public OutOfBoundsEventType EventType { get; set; }
        }
    }
}
