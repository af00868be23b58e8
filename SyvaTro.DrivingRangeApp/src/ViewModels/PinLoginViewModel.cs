/*
 * Lets the user enter a PIN and connect or disconnect through the PIN client service, exposing its
 * IsConnected and IsConnecting state for binding. The service's change events are attached when
 * the view appears and detached when it disappears, so these notifications are raised only while
 * the view is shown. LoginCommand hands its cancellation token to Connect, and closing the view
 * cancels a running login before the base close logic runs.
 */
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Commands;
using SyvaTro.AppCore.Extensions;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Models.Pin;
using SyvaTro.DrivingRangeApp.Services;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using MvvmCross.Navigation;

namespace SyvaTro.DrivingRangeApp.ViewModels
{
    public class PinLoginViewModel : BaseActivityFlowViewModel
    {
        private readonly IPinClientService _pinClientService;
        private string _pinCode;

        public PinLoginViewModel(IQuavitoEventService eventService,
                                 IMvxNavigationService navigationService,
                                 INavigationFlowService navigationFlowService,
                                 IPinClientService pinClientService)
            : base(eventService, navigationService, navigationFlowService)
        {
            LoginCommand = new MvxAsyncCommand(DoLoginCommand);
            DisconnectCommand = new MvxAsyncCommand(DoDisconnectCommand);
            _pinClientService = pinClientService;
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            _pinClientService.ConnectionChanged += OnConnectionChanged;
            _pinClientService.ConnectingChanged += OnConnectingChanged;
        }

        public override void ViewDisappeared()
        {
            base.ViewDisappeared();

            _pinClientService.ConnectionChanged -= OnConnectionChanged;
            _pinClientService.ConnectingChanged -= OnConnectingChanged;
        }

        private void OnConnectingChanged(object sender, bool e)
        {
            RaisePropertyChanged(() => IsConnecting);
        }

        private void OnConnectionChanged(object sender, bool e)
        {
            RaisePropertyChanged(() => IsConnected);
        }

        private Task DoDisconnectCommand() => _pinClientService.Disconnect(false);
        private Task DoLoginCommand(CancellationToken cancellationToken)
        {
            // The PIN is wrapped as currently entered, without any check at this point.
            var pinModel = new PinModel(PinCode);
            return _pinClientService.Connect(pinModel, cancellationToken);
        }

        public MvxAsyncCommand LoginCommand { get; }
        public MvxAsyncCommand DisconnectCommand { get; }

        public string PinCode
        {
            get => _pinCode;
            set => SetProperty(ref _pinCode, value);
        }

        /// <summary>
        /// Both values are read from the service on each access; the event handlers above only
        /// announce that they changed.
        /// </summary>
        public bool IsConnected => _pinClientService.IsConnected;
        public bool IsConnecting => _pinClientService.IsConnecting;

        public string Title => "ENTER PIN";

        protected override Task DoCloseCommand()
        {
            // Cancelling signals the token passed to Connect, stopping an in-flight login before
            // the view closes.
            LoginCommand?.Cancel();
            return base.DoCloseCommand();
        }
    }
}
