/*
 * Lists the site's bays on the shot-simulator debug screen and lets the user pick the bay the
 * session uses. Each time the view appears, the list is rebuilt from the site service, marking the
 * bay whose id equals the last saved debug selection. Picking a bay unmarks the previous one,
 * saves its id to debug settings and sets it as the session's current bay.
 */
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Debugging.Models;
using SyvaTro.DrivingRangeApp.Debugging.Services;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.Debugging.ViewModels.SimulateShot
{
    public class SimulateShotBaysViewModel : BaseViewModel
    {
        private readonly ISiteService _siteService;
        private readonly IDebugSettingsService _debugSettingsService;
        private readonly ISessionService _sessionService;
        private List<BayItem> _bays;

        public SimulateShotBaysViewModel(IQuavitoEventService eventService, IMvxNavigationService navigationService, ISiteService siteService, IDebugSettingsService debugSettingsService, ISessionService sessionService) : base(eventService, navigationService)
        {
            _siteService = siteService;
            _debugSettingsService = debugSettingsService;
            _sessionService = sessionService;
            CloseCommand = new MvxAsyncCommand(DoClose);
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            // When the site has no bays, Bays keeps its previous value, which is null until a
            // first load succeeds.
            if (_siteService.Bays != null)
                Bays = _siteService.Bays.Select(b => new BayItem
                {
                    BayId = b.Id,
                    Title = b.Name,
                    Selected = _debugSettingsService.LastSelectedBay == b.Id
                }).ToList();
        }

        /// <summary>
        /// The getter builds a new command on every read. The first marked item is cleared before
        /// the picked one is marked; settings and session change only if the picked id still
        /// matches a site bay.
        /// </summary>
        public IMvxCommand SelectedBayChangedCommand => new MvxCommand<BayItem>(item =>
        {
            var selectedBayItem = Bays.FirstOrDefault(p => p.Selected);
            if (selectedBayItem != null)
                selectedBayItem.Selected = false;

            item.Selected = true;

            var selectedBay = _siteService.Bays.FirstOrDefault(b => b.Id == item.BayId);
            if (selectedBay != null)
            {
                _debugSettingsService.LastSelectedBay = selectedBay.Id;
                _sessionService.SetCurrentBay(selectedBay);
            }
        });

        public List<BayItem> Bays
        {
            get => _bays;
            set => SetProperty(ref _bays, value);
        }

        public IMvxAsyncCommand CloseCommand { get; }

        private Task DoClose() => NavigationService.Close(this);
    }
}
