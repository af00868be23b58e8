/*
 * Lists each supported unit system as a single-selection row, with the current system marked, and
 * saves the user's choice back to the unit system service. Prepare must receive the settings row
 * that opened this screen before a selection finishes, because the chosen system's display name is
 * written into that row's value.
 */
using MvvmCross.Navigation;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyvaTro.AppCore.Services.Interfaces;
using static SyvaTro.DrivingRangeApp.Models.Settings.SettingsModels;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Settings.Base;

namespace SyvaTro.DrivingRangeApp.ViewModels.Settings.Preferences
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class UnitsPreferenceViewModel : BasePreferenceViewModel<SettingsItemModel>
    {
        private readonly IUnitSystemInfoService _unitSystemInfoService;

        private SettingsItemModel _settingsItemModel;

        public UnitsPreferenceViewModel(
            IQuavitoEventService eventService,
            IMvxNavigationService navigationService,
            IUnitSystemInfoService unitSystemInfoService) : base(eventService, navigationService)
        {
            _unitSystemInfoService = unitSystemInfoService;

            ViewTitle = Strings.PlayerSettingsUnits.ToUpper();
        }

        protected override SelectionType SelectionType => SelectionType.SingleSelection;

        protected override void InitializeSettingsModels()
        {
            // Rows follow the service's supported order, and the row whose system equals Current
            // starts selected.
            foreach (var unitSystemInfo in _unitSystemInfoService.Supported)
            {
                SettingsModels.Add(new SettingsSelectableItemModel(unitSystemInfo.DisplayName, _unitSystemInfoService.Current == unitSystemInfo));
            }
        }

        protected override Task DoOnSelectionChangedFinished(IList<SettingsSelectableItemModel> selectedModels)
        {
            // The selected row is matched back to a system by display name, so display names must
            // be unique; First throws on an empty list, and if no name matches, Current is set to
            // null.
            var unitInfo = _unitSystemInfoService.Supported.FirstOrDefault(usi => usi.DisplayName.Equals(selectedModels.First().Text));
            _unitSystemInfoService.Current = unitInfo;

            // The null-conditional read means a null Current leaves the row's value null instead
            // of throwing.
            _settingsItemModel.Value = _unitSystemInfoService.Current?.DisplayName;
            return Task.CompletedTask;
        }

        public override void Prepare(SettingsItemModel parameter)
        {
            _settingsItemModel = parameter;
        }
    }
}
