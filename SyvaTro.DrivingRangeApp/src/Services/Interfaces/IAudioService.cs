/*
 * Speaks text, plays sound files and background audio, and activates, deactivates or reactivates
 * the audio session.
 */
namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    public interface IAudioService
    {
        void Read(string text);
        void Play(string filename);
        void PlayBackgroundAudio();
        void StopBackgroundAudio();
        void ActivateAudioSession();
        void DeactivateAudioSession();
        void ReactivateAudioSession();
    }
}
