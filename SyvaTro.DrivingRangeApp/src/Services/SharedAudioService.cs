/*
 * Turns app events into audio. The constructor turns on the audio session and subscribes handlers
 * on the UI thread for session start and end, site disconnect, ball launch, language change and
 * the end of the live carry animation. The session and site handlers start or stop background
 * audio. A launch plays a confirmation beep when the setting is on. When the carry animation
 * finishes outside a game, the stroke's measurement is built into text from the voice-over types
 * in ISettingsService and read aloud. The class also maps measurement parameter keys to translated
 * labels in both directions, and summarizes a selection of them for display.
 */
namespace SyvaTro.DrivingRangeApp.Services
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text;
    using SyvaTro.Api.Measures.Golf.Range;
    using SyvaTro.AppCore.Models.EventService;
    using SyvaTro.AppCore.Services.Interfaces;
    using SyvaTro.DrivingRangeApp.Models.Events.Session;
    using SyvaTro.DrivingRangeApp.Models.Events.Site;
    using SyvaTro.DrivingRangeApp.Models.Strokes;
    using SyvaTro.DrivingRangeApp.Resources;
    using SyvaTro.DrivingRangeApp.Services.Interfaces;
    using Microsoft.Extensions.Logging;
    using SyvaTro.DrivingRangeApp.Models.Events.Language;
    using SyvaTro.DrivingRangeApp.Models.Events.Strokes;
    using SyvaTro.DrivingRangeApp.Extensions.Translation;

    public class SharedAudioService : ISharedAudioService
    {
        private readonly ILogger<SharedAudioService> _logger;
        private readonly ISettingsService _settingsService;
        private readonly IAudioService _audioService;
        private readonly IMeasurementValueService _valueService;
        private readonly IGameService _gameService;
        private readonly ISessionService _sessionService;

        /// <summary>
        /// The audio session is turned on before any subscription, so the first event handled
        /// already has an active session.
        /// </summary>
        public SharedAudioService(ILogger<SharedAudioService> logger, IAudioService audioService,  ISettingsService settingsService, IMeasurementValueService valueService, IGameService gameService, ISessionService sessionService, IQuavitoEventService eventService)
        {
            _logger = logger;
            _settingsService = settingsService;
            _audioService = audioService;
            _valueService = valueService;
            _gameService = gameService;
            _sessionService = sessionService;
            _audioService.ActivateAudioSession();
            eventService
                .GetEvent<SessionInitializedEvent>()
                .Subscribe(OnSessionInitialized, ThreadOption.UIThread, true);
            eventService
                .GetEvent<SiteDisconnectedEvent>()
                .Subscribe(OnSiteDisconnected, ThreadOption.UIThread, true);
            eventService
                .GetEvent<SessionEndedEvent>()
                .Subscribe(OnSessionEnded, ThreadOption.UIThread, true);
            eventService
                .GetEvent<StrokeLaunchEvent>()
                .Subscribe(OnStrokeLaunch, ThreadOption.UIThread, true);
            eventService
                .GetEvent<LanguageDidChangeEvent>()
                .Subscribe(OnLanguageDidChangeEvent, ThreadOption.UIThread, true);
            eventService
               .GetEvent<LiveTrajectoryCarryAnimationCompletedEvent>()
               .Subscribe(OnLiveTrajectoryCarryAnimationCompletedEvent, ThreadOption.UIThread, true);
        }

        /// <summary>
        /// Turns the audio session off and back on, in that order, after a language change.
        /// </summary>
        private void OnLanguageDidChangeEvent()
        {
            _audioService.DeactivateAudioSession();
            _audioService.ReactivateAudioSession();
        }

        /// <summary>
        /// Goes through VoiceOverTypes in stored order. Each known key adds its label, a space, and
        /// either the value formatted with "V" in the current UI culture or the not-received text.
        /// An unknown key adds a single space. Every item ends with ", ". For example, ["Total",
        /// "BallSpeed"] gives "&lt;Total label&gt; &lt;value&gt;, &lt;Speed label&gt;
        /// &lt;value&gt;, ". It returns null for a null measurement or a null list, and an empty
        /// string for an empty list.
        /// </summary>
        private string GetTextFromMeasurement(IMeasurement measurement)
        {
            if (measurement == null) return null;

            if (_settingsService.VoiceOverTypes == null) return null;

            var stringBuilder = new StringBuilder();

            foreach (var type in _settingsService.VoiceOverTypes)
            {
                switch (type)
                {
                    // These case keys must match the keys in
                    // MeasurementParameterToSpeakoutTextMapping, because the settings store keys
                    // that come from that mapping.
                    case "CarryActual":
                        stringBuilder.Append(Strings.Carry + " ");
                        if (measurement.CarryActual.HasValue)
                        {
                            stringBuilder.Append(_valueService.FormattableValueFromMeasurement(measurement, null, "CarryActual").ToString("V", CultureInfo.CurrentUICulture));
                        }
                        else stringBuilder.Append(Strings.AudioService_NotReceived);
                        break;

                    case "CarrySideActual":
                        stringBuilder.Append(Strings.Side + " ");
                        if (measurement.CarrySideActual.HasValue)
                        {
                            stringBuilder.Append(_valueService.FormattableValueFromMeasurement(measurement, null, "CarrySideActual").ToString("V", CultureInfo.CurrentUICulture));
                        }
                        else stringBuilder.Append(Strings.AudioService_NotReceived);
                        break;

                    case "Total":
                        stringBuilder.Append(Strings.Total + " ");
                        if (measurement.Total.HasValue)
                        {
                            var measurementParameter = _valueService.FormattableValueFromMeasurement(measurement, null, "Total");
                            stringBuilder.Append(measurementParameter.ToString("V", CultureInfo.CurrentUICulture));
                        }
                        else stringBuilder.Append(Strings.AudioService_NotReceived);
                        break;

                    case "BallSpeed":
                        stringBuilder.Append(Strings.Speed + " ");
                        if (measurement.BallSpeed.HasValue)
                        {
                            var measurementParameter = _valueService.FormattableValueFromMeasurement(measurement, null, "BallSpeed");
                            stringBuilder.Append(measurementParameter.ToString("V", CultureInfo.CurrentUICulture));
                        }
                        else stringBuilder.Append(Strings.AudioService_NotReceived);
                        break;

                    case "MaxHeight":
                        stringBuilder.Append(Strings.Height + " ");
                        if (measurement.MaxHeight.HasValue)
                        {
                            var measurementParameter = _valueService.FormattableValueFromMeasurement(measurement, null, "MaxHeight");
                            stringBuilder.Append(measurementParameter.ToString("V", CultureInfo.CurrentUICulture));
                        }
                        else stringBuilder.Append(Strings.AudioService_NotReceived);
                        break;

                    case "LaunchAngle":
                        stringBuilder.Append(Strings.LaunchAngle + " ");
                        if (measurement.LaunchAngle.HasValue)
                        {
                            var measurementParameter = _valueService.FormattableValueFromMeasurement(measurement, null, "LaunchAngle");
                            stringBuilder.Append(measurementParameter.ToString("V", CultureInfo.CurrentUICulture));
                        }
                        else stringBuilder.Append(Strings.AudioService_NotReceived);
                        break;

                    case "TargetDistance":
                        stringBuilder.Append(Strings.DistanceFromPin + " ");
                        if (measurement.TargetDistance.HasValue)
                        {
                            var measurementParameter = _valueService.FormattableValueFromMeasurement(measurement, null, "TargetDistance");
                            stringBuilder.Append(measurementParameter.ToString("V", CultureInfo.CurrentUICulture));
                        }
                        else stringBuilder.Append(Strings.AudioService_NotReceived);
                        break;

                    case "LaunchDirection":
                        stringBuilder.Append(Strings.LaunchDirection + " ");
                        if (measurement.LaunchDirection.HasValue)
                        {
                            var measurementParameter = _valueService.FormattableValueFromMeasurement(measurement, null, "LaunchDirection");
                            stringBuilder.Append(measurementParameter.ToString("V", CultureInfo.CurrentUICulture));
                        }
                        else stringBuilder.Append(Strings.AudioService_NotReceived);
                        break;
                    // Unknown keys still get the ", " separator below, so the spoken text can hold
                    // an empty slot.
                    default:
                        stringBuilder.Append(" ");
                        break;
                }
                stringBuilder.Append(", ");
            }
            return stringBuilder.ToString();
        }

        // OBS: THIS MAPPING SHOULD BE UPDATED IF THERE IS ADDED OR REMOVED SOME TRAJECTORY PARAMETERS
        private IReadOnlyDictionary<string, string> MeasurementParameterToSpeakoutTextMapping => new Dictionary<string, string>
        {
            // measurementParameter, audioSpeakoutText
            { "CarryActual", Strings.Carry },
            { "CarrySideActual", Strings.Side },
            { "Total", Strings.Total },
            { "BallSpeed", Strings.Speed },
            { "MaxHeight", Strings.Height },
            { "LaunchAngle", Strings.LaunchAngle },
            { "TargetDistance", Strings.DistanceFromPin },
            { "LaunchDirection", Strings.LaunchDirection }
        };

        /// <summary>
        /// Throws ArgumentException for a key that is not in the table. A null key makes the
        /// dictionary lookup throw as well.
        /// </summary>
        public string MeasurementParameterToSpeakoutText(string measurementParameter)
        {
            if (MeasurementParameterToSpeakoutTextMapping.TryGetValue(measurementParameter, out var result))
            {
                return result;
            }
            throw new ArgumentException($"measurementParameter {measurementParameter} not implemented");
        }

        // OBS: THIS CAN BE PERFORMANCE HEAVY, AS IT ITERATES OVER THE WHOLE MAPPING
        public string GetMeasurementParameterFromSpeakoutText(string speakOutText)
        {
            var result = MeasurementParameterToSpeakoutTextMapping.FirstOrDefault(s => s.Value == speakOutText);
            if (result.Key == null)
            {
                throw new ArgumentException($"can't find {speakOutText} in MeasurementParameterToSpeakoutTextMapping");
            }
            return result.Key;
        }

        // get a translated text of the selected voiceoverTypes
        public string SelectedVoiceoverTypes(IReadOnlyList<string> voiceOverTypes)
        {
            if (voiceOverTypes == null || !voiceOverTypes.Any()) return Strings.PlayerSettingsNone;
            var selectedVoiceoverTypes = voiceOverTypes.Take(1).Select(MeasurementParameterToSpeakoutText).ToList();
            if (selectedVoiceoverTypes.First().Contains(" "))
            {
                return Strings.VoiceOverTypesSelected.TranslateFormat("count", voiceOverTypes.Count.ToString());
            }
            if (voiceOverTypes.Count == 1)
            {
                return selectedVoiceoverTypes.First() ?? "";
            }
            // show max 15 char to avoid width issues
            return selectedVoiceoverTypes.First().Length >= 15
                ? Strings.VoiceOverTypesSelected.TranslateFormat("count", voiceOverTypes.Count.ToString())
                : $"{selectedVoiceoverTypes.First()} {Strings.VoiceOverTypesMoreSelected.TranslateFormat("count", (voiceOverTypes.Count - 1).ToString())}";
        }

        /// <summary>
        /// Does nothing outside an activity or when the confirmation tone is off. A playback error
        /// is logged instead of being passed back to the event dispatch.
        /// </summary>
        private void OnStrokeLaunch(StrokeWrapper stroke)
        {
            if (_sessionService.CurrentActivity == null) return;

            if (!_settingsService.ConfirmationTone)
                return;

            try
            {
                _audioService.Play("beepFinal.mp3");
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Could not play sound");
            }            
        }

        /// <summary>
        /// Speaks only during an activity with no game running. Empty or whitespace-only text is
        /// not read. Any exception, including one from a null stroke, is logged and does not escape
        /// the handler.
        /// </summary>
        private void OnLiveTrajectoryCarryAnimationCompletedEvent(StrokeWrapper stroke)
        {
            if (_sessionService.CurrentActivity == null || _gameService.CurrentGame != null) { return; }

            try
            {
                var text = GetTextFromMeasurement(stroke.CurrentMeasurement);

                if (string.IsNullOrWhiteSpace(text)) return;

                _audioService.Read(text);
            }
            catch (Exception e)
            {
                _logger.LogError(e, $"couldn't play sound");
            }
        }

        /// <summary>
        /// Background audio starts when a session is set up and stops when the session ends or the
        /// site disconnects.
        /// </summary>
        private void OnSessionInitialized()
        {
            _audioService.PlayBackgroundAudio();
        }

        private void OnSiteDisconnected()
        {
            _audioService.StopBackgroundAudio();
        }

        private void OnSessionEnded()
        {
            _audioService.StopBackgroundAudio();
        }
    }
}
