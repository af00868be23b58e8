using System.Collections.Generic;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    /// <summary>
    /// Use if you need to use any audio services from more than one layer.
    /// </summary>
    public interface ISharedAudioService
    {
        /// <summary>
        /// Returns a speakoutText object from a measurement parameter.
        /// </summary>
        /// <returns>A translated Speakout Text</returns>
        string MeasurementParameterToSpeakoutText(string measurementParameter);

        /// <summary>
        /// Returns a measurement parameter object from a speakout text
        /// </summary>
        /// <param name="speakOutText">A speakout Text you wish to convert back to measurement parameter.</param>
        string GetMeasurementParameterFromSpeakoutText(string speakOutText);

        /// <summary>
        /// Returns the selected parameters, from the settings, as a voiceover string.
        /// </summary>
        /// <returns>A voiceover string, for the selected performance parameters.</returns>
        string SelectedVoiceoverTypes(IReadOnlyList<string> voiceOverTypes);
    }
}
