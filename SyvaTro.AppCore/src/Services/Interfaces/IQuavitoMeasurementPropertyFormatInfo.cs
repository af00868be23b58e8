using System.Globalization;

namespace SyvaTro.AppCore.Services.Interfaces
{
    /// <summary>
    /// Display details of one measurement property: its name, unit and titles.
    /// </summary>
    public interface IQuavitoMeasurementPropertyFormatInfo
    {
        string PropertyName { get; }

        string ShortUnit { get; }

        string Title { get; }

        string TranslatedTitle(CultureInfo cultureInfo, bool hyphenated = default);
    }
}
