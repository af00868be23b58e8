/*
 * Runs the connect step of quick login. Prepare stores the pin and the caller's flags,
 * ViewAppeared executes ConnectCommand, and the pin client service reports back through three
 * events hooked up in the constructor. Connecting events drive IsConnecting, the first true
 * connection event forwards FromDeeplink and FromQR to the connected screen, and an error
 * unsubscribes and closes this screen. The order Prepare, then ViewAppeared matters, because a
 * connect attempt made before Prepare finds no pin.
 */
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Navigation;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using SyvaTro.DrivingRangeApp.Models.Pin;

namespace SyvaTro.DrivingRangeApp.ViewModels.MainScreen.QuickLogin
{
    /// <summary>
    /// Waits for the pin client to connect, then moves on to the connected screen or closes on
    /// error.
    /// </summary>
    public class QuickLoginConnectingViewModel : BaseViewModel<QuickLoginConnectingViewModel.Parameters>
    {
        private string? _pin;
        private readonly IPinClientService _pinClientService;
        
        /// <summary>
        /// Starts true so the view shows the connecting state before the service has sent any
        /// connecting event.
        /// </summary>
        public bool IsConnecting { get; private set; } = true;

        public bool IsConnected { get; private set; }
        
        public MvxAsyncCommand ConnectCommand { get; }
        
        public MvxCommand CancelCommand { get; }

        public string? ConnectingText => Strings.ConnectingText;
        
        public string? CancelText => Strings.Cancel;

        /// <summary>
        /// Stays null when Prepare receives null. The navigation in OnConnectionChanged then falls
        /// back to FromDeeplink false and FromQR null.
        /// </summary>
        public Parameters? Parameter { get; private set; }

        public QuickLoginConnectingViewModel(IQuavitoEventService eventService,
                                             IMvxNavigationService navigationService,
                                             IPinClientService pinClientService)
            : base(eventService, navigationService)
        {
            // Handlers are removed in Close, which runs on Error, or when the view finishes.
            pinClientService.ConnectingChanged += OnConnectingChanged;
            pinClientService.ConnectionChanged += OnConnectionChanged;
            pinClientService.Error += OnError;

            ConnectCommand = new MvxAsyncCommand(DoConnectCommand);
            CancelCommand = new MvxCommand(DoCancelCommand);
            _pinClientService = pinClientService;
        }

        private void OnError(object sender, System.EventArgs e)
        {
            Close();
        }

        private void DoCancelCommand()
        {
            // Cancels through the token passed to Connect; the screen itself stays open.
            ConnectCommand.Cancel();
        }

        private void Close()
        {
            _pinClientService.ConnectingChanged -= OnConnectingChanged;
            _pinClientService.ConnectionChanged -= OnConnectionChanged;
            _pinClientService.Error -= OnError;
            // The handlers are detached before leaving, so later service events no longer update a
            // screen that is closing.
            NavigationService.Close(this);
        }

        private Task DoConnectCommand(CancellationToken cancellationToken)
        {
            // No pin means Prepare got no parameters; nothing is attempted.
            if (_pin == null)
            {
                return Task.CompletedTask;
            }
            
            // The token comes from MvxAsyncCommand, so CancelCommand's ConnectCommand.Cancel
            // reaches the service through it.
            return _pinClientService.Connect(new PinModel(_pin), cancellationToken);
        }
        
        private void OnConnectionChanged(object sender, bool e)
        {
            // Latches the first true so repeated connection events cannot navigate twice.
            if (IsConnected)
            {
                return;
            }
                
            // Example with events false, false, true, true: both falses leave IsConnected false
            // and navigate nowhere, the first true sets it and navigates once, and the second true
            // returns at the latch.
            IsConnected = e;
            RaisePropertyChanged(() => IsConnected);
            
            if (IsConnected)
            {
                // Runs navigation off the event thread without awaiting it; failures there are not
                // observed here.
                Task.Run(() =>
                {
                    return NavigationService.Navigate<QuickLoginConnectedViewModel, QuickLoginConnectedViewModel.Parameters>(new QuickLoginConnectedViewModel.Parameters
                    {
                        FromDeeplink =  Parameter?.FromDeeplink ?? false,
                        FromQR = Parameter?.FromQR,
                    });
                });
            }
        }
        
        private void OnConnectingChanged(object sender, bool e)
        {
            // Unlike IsConnected, this follows every value the service sends, so it can switch
            // back and forth between true and false.
            IsConnecting = e;
            RaisePropertyChanged(() => IsConnecting);
        }

        public override void Prepare(Parameters parameter)
        {
            if (parameter == null)
            {
                return;
            }
            
            Parameter = parameter;
            _pin = parameter.Pin;
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            
            // ViewAppeared fires again when returning to this screen; once connected, no reconnect
            // is tried.
            if (IsConnected)
            {
                return;
            }
            
            ConnectCommand.Execute();
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // When viewFinishing is false, the handlers stay attached and service events keep
            // reaching this view model.
            if (viewFinishing)
            {
                _pinClientService.ConnectingChanged -= OnConnectingChanged;
                _pinClientService.ConnectionChanged -= OnConnectionChanged;
                _pinClientService.Error -= OnError;
            }

            base.ViewDestroy(viewFinishing);
        }

        public class Parameters
        {
            public bool? FromQR { get; set; }

            public bool FromDeeplink { get; set; }

            /// <summary>
            /// Defaults to empty rather than null. An unset Pin therefore still passes the null
            /// check in DoConnectCommand, and Connect is called with an empty pin.
            /// </summary>
            public string Pin { get; set; } = string.Empty;
        }
    }
}
