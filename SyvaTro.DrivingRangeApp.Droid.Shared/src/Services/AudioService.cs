/*
 * Plays speech through Android TextToSpeech and sound files from the app assets through a single
 * MediaPlayer, creating both on first use. SpeakText builds the speech engine and holds the text
 * until the init listener fires. The init handler then picks the language, marks the engine ready
 * and reads the held text. Play reuses the player while the same filename is asked for and
 * rebuilds it for a new one. StopBackgroundAudio tears both down, so the next call creates them
 * again. Several session methods do nothing.
 */
using System;
using System.Globalization;
using System.Net.Http;

using Android.Content;
using Android.Content.Res;
using Android.Media;
using Android.Runtime;
using Android.Speech.Tts;

using Java.Util;

using Microsoft.Extensions.Logging;

using Plugin.Settings;
using Plugin.Settings.Abstractions;

using Encoding = System.Text.Encoding;
using Application = Android.App.Application;
using String = System.String;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Services
{
    public class AudioService : SyvaTro.DrivingRangeApp.Services.Interfaces.IAudioService
    {
        private readonly ILogger<AudioService> _logger;
        private TextToSpeech? _textToSpeech;
        private TextToSpeechOnInitListener? _textToSpeechOnInitListener;
        private bool _isTextToSpeechInitialized;
        private MediaPlayer? _mediaPlayer;
        /// <summary>
        /// Holds only the latest text requested before the engine is ready; earlier requests are
        /// overwritten and never spoken.
        /// </summary>
        private string? _queuedText;
        /// <summary>
        /// The asset the current MediaPlayer was built for; Play compares against it to decide
        /// whether the player can be reused.
        /// </summary>
        private string? _lastPlayedFilename;

        /// <summary>
        /// Applied only when a MediaPlayer is created, so a change takes effect with the next new
        /// player.
        /// </summary>
        public float Volume { get; set; } = 1.0f;
        public bool AudioEnabled { get; set; } = true;

        public AudioService(ILogger<AudioService> logger)
        {
            _logger = logger;
        }

        private void TextToSpeechOnInitListener_OnInitSuccess(object? sender, EventArgs e)
        {
            // For example, the UI culture "de-DE" yields the tag "de".
            var locale = Locale.ForLanguageTag(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            var fallbackLocale = Locale.ForLanguageTag("en");

            var result = _textToSpeech!.SetLanguage(locale);
            
            // Any other result, including country-specific matches, is kept as is.
            if (result == LanguageAvailableResult.MissingData || result == LanguageAvailableResult.NotSupported)
            {
                _logger.LogWarning("This language is not supported.", locale.Language);

                _textToSpeech.SetLanguage(fallbackLocale);
            }

            _isTextToSpeechInitialized = true;

            if (!string.IsNullOrWhiteSpace(_queuedText))
            {
                // Read passes the text back through the AudioEnabled check into SpeakText, which
                // now speaks because the initialized flag is already set.
                Read(_queuedText!);
                _queuedText = null;
            }
        }

        public void DeactivateAudioSession()
        { }

        public void ReactivateAudioSession()
        {
            // Reruns the language selection and flushes any queued text; it needs _textToSpeech to
            // have been created by an earlier SpeakText.
            TextToSpeechOnInitListener_OnInitSuccess(null, null);
        }

        public void ActivateAudioSession()
        { }

        public void PlayBackgroundAudio()
        { }

        public void StopBackgroundAudio()
        {
            if (_mediaPlayer != null)
            {
                try
                {
                    _lastPlayedFilename = null;
                    _mediaPlayer.Stop();
                    _mediaPlayer.Release();
                    _mediaPlayer = null;
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "Exception while stopping and releasing the MediaPlayer");
                }
            }

            if (_textToSpeech != null)
            {
                try
                {
                    _textToSpeech.Stop();
                    _textToSpeech.Shutdown();
                    // _isTextToSpeechInitialized stays true, but SpeakText checks _textToSpeech
                    // for null first, so the next call creates a new engine and queues the text.
                    _textToSpeech = null;

                    _textToSpeechOnInitListener!.OnInitSuccess -= TextToSpeechOnInitListener_OnInitSuccess;
                    _textToSpeechOnInitListener = null;
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "Exception while stopping and shutting down the TextToSpeech");
                }
            }
        }

        public void Read(string text)
        {
            if (string.IsNullOrWhiteSpace(text) || text.Length == 0)
                return;

            if (AudioEnabled)
            {
                text = CleanText(text);
                SpeakText(text);
            }
        }

        string CleanText(string text)
        {
            return text;
        }

        public void SpeakText(string text)
        {
            if (_textToSpeech != null && _isTextToSpeechInitialized)
            {
                // Flush drops whatever is currently being spoken, so only the newest text is
                // heard.
                _textToSpeech.Speak(text, QueueMode.Flush, null, null);
            }
            else
            {
                _queuedText = text;
                // While an engine is still initializing, further calls only replace the queued
                // text and do not create a second engine.
                if (_textToSpeech == null)
                {
                    _textToSpeechOnInitListener = new TextToSpeechOnInitListener();
                    _textToSpeechOnInitListener.OnInitSuccess += TextToSpeechOnInitListener_OnInitSuccess;
                    _textToSpeech = new TextToSpeech(Application.Context, _textToSpeechOnInitListener);
                }
            }
        }

        public void Play(string filename)
        {
            try
            {
                if (!AudioEnabled)
                {
                    return;
                }

                // A player built for the same file is kept and reused; any other file forces a
                // fresh player.
                if (_lastPlayedFilename != filename && _mediaPlayer != null)
                {
                    _mediaPlayer.Stop();
                    _mediaPlayer.Release();
                    _mediaPlayer = null;
                }

                // The asset is opened on every call, but its descriptor is only used when a new
                // player is created.
                var fd = Application.Context.Assets.OpenFd(filename);
                if (_mediaPlayer is null)
                {
                    _mediaPlayer = new MediaPlayer();
                    _mediaPlayer.SetDataSource(fd.FileDescriptor, fd.StartOffset, fd.Length);
                    _mediaPlayer.SetVolume(Volume, Volume);
                    _mediaPlayer.Error += (sender, e) =>
                    {
                        _logger.LogError($"MediaPlayer Error - what: {e.What}: {e}");
                    };

                    // Synchronous prepare; it blocks the calling thread until the file is ready to
                    // play.
                    _mediaPlayer.Prepare();
                }

                // Asking again for a file that is still playing does nothing, so it is not
                // restarted.
                if (_mediaPlayer.IsPlaying)
                {
                    return;
                }

                _mediaPlayer.Start();
                _lastPlayedFilename = filename;
            }
            catch (Exception e)
            {
                // Any failure, including a missing asset, is logged and swallowed.
                _logger.LogWarning(e, $"Could not play {filename}");
            }
        }
    }
}
