/*
 * Offers a fixed set of measurement parameters as multi-selection voice-over rows and stores the
 * chosen ones in the settings service. Rows show speak-out text produced by the audio service, and
 * on saving that text is converted back into parameter names, so the two conversions must
 * round-trip. Prepare must supply the settings row that opened this screen before a selection
 * finishes, because that row's value receives the summary text.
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
    public class VoiceOverPreferenceViewModel : BasePreferenceViewModel<SettingsItemModel>
    {
        private readonly ISettingsService _settingsService;
        private readonly ISharedAudioService _sharedAudioService;

        /// <summary>
        /// Parameter keys in display order; stored voice-over types are compared against these
        /// exact strings to decide which rows start selected.
        /// </summary>
        private readonly IList<string> _availableVoiceOverParameters = new List<string>
        {
            "CarryActual",
            "Total",
            "BallSpeed",
            "MaxHeight",
            "LaunchAngle",
            "LaunchDirection",
            "CarrySideActual",
            "TargetDistance"
        };

        private SettingsItemModel _settingsItemModel;

        public VoiceOverPreferenceViewModel(IQuavitoEventService eventService, ISettingsService settingsService, ISharedAudioService sharedAudioService, IMvxNavigationService navigationService) : base(eventService, navigationService)
        {
            _settingsService = settingsService;
            _sharedAudioService = sharedAudioService;

            ViewTitle = Strings.PlayerSettingsVoiceover.ToUpper();
        }

        protected override SelectionType SelectionType => SelectionType.MultiSelection;

        public override void Prepare(SettingsItemModel parameter)
        {
            _settingsItemModel = parameter;
        }

        protected override Task DoOnSelectionChangedFinished(IList<SettingsSelectableItemModel> selectedModels)
        {
            // Converts each selected row's text back to its parameter, so an empty selection
            // stores an empty list.
            var voiceOverTypes = selectedModels.Select(i => _sharedAudioService.GetMeasurementParameterFromSpeakoutText(i.Text)).ToList();
            _settingsService.VoiceOverTypes = voiceOverTypes;

            // The summary shown on the calling row is built from the stored parameters by the
            // audio service.
            _settingsItemModel.Value = _sharedAudioService.SelectedVoiceoverTypes(voiceOverTypes);
            return Task.CompletedTask;
        }

        protected override void InitializeSettingsModels()
        {
            // A null stored setting is treated as no selections, so every row starts unselected.
            var voiceOverTypes = _settingsService.VoiceOverTypes ?? new List<string>();
            foreach (var measurementParameter in _availableVoiceOverParameters)
            {
                SettingsModels.Add(new SettingsSelectableItemModel(_sharedAudioService.MeasurementParameterToSpeakoutText(measurementParameter), voiceOverTypes.Contains(measurementParameter)));
            }
        }
    }
}
