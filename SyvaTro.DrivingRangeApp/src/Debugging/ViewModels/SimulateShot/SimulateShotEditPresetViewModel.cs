/*
 * Edits one shot-simulation preset, either new or already stored, and can fire it as a shot.
 * Prepare stores the caller's parameters, and the Preset getter then lazily picks the preset. It
 * creates a blank preset when there are no parameters or the identifier is empty, and otherwise
 * looks up the stored preset with that identifier. Saving copies the stored list, appends the new
 * preset or replaces the entry with the same identifier, and writes the list back. While the view
 * is shown, the started and ended events toggle IsSimulatingShot.
 */
using Humanizer;
using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using System;
using System.Linq;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models.Simulator;
using SyvaTro.DrivingRangeApp.Debugging.Models;
using SyvaTro.DrivingRangeApp.Debugging.Models.Events;
using SyvaTro.DrivingRangeApp.Debugging.Services;
using SyvaTro.DrivingRangeApp.Services;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.Debugging.ViewModels.SimulateShot
{
    public class SimulateShotEditPresetViewModel : BaseViewModel<SimulateShotParameters>
    {
        private readonly IDebugSettingsService _debugSettingsService;
        private readonly IUserInteraction _userInteraction;
        private readonly ISimulateShotService _simulateShotService;
        private SimulateShotParameters _parameters;

        public SimulateShotEditPresetViewModel(IQuavitoEventService eventService, IMvxNavigationService navigationService, IDebugSettingsService debugSettingsService, IUserInteraction userInteraction, ISimulateShotService simulateShotService) : base(eventService, navigationService)
        {
            _debugSettingsService = debugSettingsService;
            _userInteraction = userInteraction;
            _simulateShotService = simulateShotService;
            CloseCommand = new MvxAsyncCommand(() => NavigationService.Close(this));
            SavePresetCommand = new MvxCommand(DoSavePresetCommand);
            // Runs only once Prepare has supplied parameters; the shot itself is run by the
            // caller's SimulatePreset delegate.
            SimulateShotCommand = new MvxCommand(() => { _parameters.SimulatePreset(Preset); }, () => _parameters != null);
        }

        public override void Prepare(SimulateShotParameters parameter)
        {
            _parameters = parameter;

            // An existing preset (non-empty identifier) that is no longer in the stored list
            // raises an alert, and the alert's callback closes the screen.
            if (_parameters.Item.Identifier != Guid.Empty && _debugSettingsService.SimulateShotPresets.All(p => p.Identifier != _parameters.Item.Identifier))
                _userInteraction.Alert("The preset does not exists (for some reason).", () => NavigationService.Close(this));
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            // Handlers run on the UI thread; their tokens are kept in the base view model's
            // EventTokens.
            EventTokens.Add(EventService.GetEvent<SimulateShotStartedEvent>().Subscribe(() => { IsSimulatingShot = true; }, ThreadOption.UIThread));
            EventTokens.Add(EventService.GetEvent<SimulateShotEndedEvent>().Subscribe(() => { IsSimulatingShot = false; }, ThreadOption.UIThread));
        }

        private SimulateShotPreset _preset;
        public SimulateShotPreset Preset
        {
            get
            {
                // Resolved once and then cached; if the stored list has no match, the lookup
                // yields null, so Preset stays null and is looked up again on the next read.
                if (_preset == null)
                {
                    if (_parameters == null || _parameters.Item.Identifier == Guid.Empty)
                        _preset = new SimulateShotPreset();
                    else
                        _preset = _debugSettingsService.SimulateShotPresets.FirstOrDefault(p => p.Identifier == _parameters.Item.Identifier);
                }

                return _preset;
            }
            set => SetProperty(ref _preset, value);
        }

        public bool IsSimulatingShot
        {
            get => _isSimulatingShot;
            set => SetProperty(ref _isSimulatingShot, value);
        }

        public IMvxCommand SimulateShotCommand { get; }

        public IMvxCommand SavePresetCommand { get; }
        private bool _isSimulatingShot;

        private void DoSavePresetCommand()
        {
            var list = _debugSettingsService.SimulateShotPresets.ToList();
            // A preset with no existing identifier is appended. Otherwise the first entry with the
            // same identifier is replaced, and the list is left unchanged if none matches.
            if (_parameters == null || _parameters.Item.Identifier == Guid.Empty)
            {
                list.Add(Preset);
            }
            else
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].Identifier == Preset.Identifier)
                    {
                        list[i] = Preset;
                        break;
                    }
                }
            }
            
            // The edit reaches settings only here, because ToList above made a separate list.
            _debugSettingsService.SimulateShotPresets = list;
        }

        public IMvxAsyncCommand CloseCommand { get; }
    }
}
