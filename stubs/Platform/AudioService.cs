// Stands in for the Android audio (the Android views' AudioService: text to speech, sounds, background audio): what
// would be spoken or played is printed on the console; a console has no audio session to switch.
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Platforms.Console
{
    public class AudioService : IAudioService
    {
        private readonly PlatformConsole _console;

        public AudioService(PlatformConsole console)
        {
            _console = console;
        }

        public void Read(string text) => _console.Output.WriteLine($"(says) {text}");

        public void Play(string filename) => _console.Output.WriteLine($"(plays) {filename}");

        public void PlayBackgroundAudio()
        {
        }

        public void StopBackgroundAudio()
        {
        }

        public void ActivateAudioSession()
        {
        }

        public void DeactivateAudioSession()
        {
        }

        public void ReactivateAudioSession()
        {
        }
    }
}
