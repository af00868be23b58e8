/*
 * Shows the stored shot-simulation presets and lets the user select, add, edit or delete them. The
 * list is reloaded from debug settings each time the view appears, and every selection or deletion
 * writes the current list back through SaveChanges. Editing reuses the parameters received in
 * Prepare, setting their Item to the chosen preset before navigating to the editor. Adding
 * navigates there without parameters, so the editor starts a blank preset.
 */
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.IoC;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models.Simulator;
using SyvaTro.DrivingRangeApp.Debugging.Models;
using SyvaTro.DrivingRangeApp.Debugging.Services;
using SyvaTro.DrivingRangeApp.Services;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.Debugging.ViewModels.SimulateShot
{
    public class SimulateShotPresetsViewModel : BaseViewModel<SimulateShotParameters>
    {
        private readonly IDebugSettingsService _debugSettingsService;
        private SimulateShotParameters _parameters;

        public SimulateShotPresetsViewModel(IQuavitoEventService eventService, IMvxNavigationService navigationService, IDebugSettingsService debugSettingsService) : base(eventService, navigationService)
        {
            _debugSettingsService = debugSettingsService;
            Presets = new List<SimulateShotPreset>();
            AddPresetCommand = new MvxAsyncCommand(() => NavigationService.Navigate<SimulateShotEditPresetViewModel>());
            DeletePresetCommand = new MvxCommand<SimulateShotPreset>(DoDeletePresetCommand, CanDeletePreset);
            // Edit shares the delete rule, so a preset titled "random" can be neither edited nor
            // deleted.
            EditPresetCommand = new MvxAsyncCommand<SimulateShotPreset>(DoEditPresetCommand, CanDeletePreset);
            SelectedPresetChangedCommand = new MvxCommand<SimulateShotPreset>(DoSelectedPresetChangedCommand);
            CloseCommand = new MvxAsyncCommand(DoCloseCommand);
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            // Reloading here picks up changes the editor saved to settings before returning to
            // this screen.
            Presets = _debugSettingsService.SimulateShotPresets;
        }

        private void SaveChanges()
        {
            // Saves the current list instance.
            _debugSettingsService.SimulateShotPresets = Presets;
        }

        public override void Prepare(SimulateShotParameters parameter)
        {
            _parameters = parameter;
        }

        private List<SimulateShotPreset> _presets;
        public List<SimulateShotPreset> Presets
        {
            get => _presets;
            set => SetProperty(ref _presets, value);
        }

        public IMvxCommand SelectedPresetChangedCommand { get; }

        private void DoSelectedPresetChangedCommand(SimulateShotPreset preset)
        {
            // The first previously selected preset is unmarked and the new one marked, then the
            // list is saved so the selection is kept.
            var selectedPreset = Presets.FirstOrDefault(p => p.Selected);
            if (selectedPreset != null)
                selectedPreset.Selected = false;

            preset.Selected = true;

            SaveChanges();
        }

        public IMvxAsyncCommand<SimulateShotPreset> EditPresetCommand { get; }

        private Task DoEditPresetCommand(SimulateShotPreset preset)
        {
            // Reuses the parameters object from Prepare, so its SimulatePreset delegate goes along
            // with the chosen preset to the editor.
            _parameters.Item = preset;
            return NavigationService.Navigate<SimulateShotEditPresetViewModel, SimulateShotParameters>(_parameters);
        }

        public IMvxCommand DeletePresetCommand { get; }

        private void DoDeletePresetCommand(SimulateShotPreset preset)
        {
            // Removing from a copy and assigning it gives Presets a new instance, so SetProperty
            // raises a change notification.
            var presets = new List<SimulateShotPreset>(Presets);
            presets.Remove(preset);
            Presets = presets;
            SaveChanges();
        }

        private bool CanDeletePreset(SimulateShotPreset preset)
        {
            return preset.Title != "random";
        }

        public IMvxAsyncCommand AddPresetCommand { get; }

        public IMvxAsyncCommand CloseCommand { get; }

        public Task DoCloseCommand()
        {
            return NavigationService.Close(this);
        }
    }
}
