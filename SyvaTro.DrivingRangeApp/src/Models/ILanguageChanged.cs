namespace SyvaTro.DrivingRangeApp.Models
{
    /// <summary>
    /// Implemented by models whose texts must be read again when the language changes.
    /// </summary>
    public interface ILanguageChanged
    {
        void NotifyChangedLanguage();
    }
}
