/*
 * Holds display metadata for one measurement property: its name, unit label, title and two
 * pre-translated titles. TranslatedTitle picks between the plain and hyphenated strings stored at
 * construction using only the hyphenated flag.
 */
using System.Globalization;
using SyvaTro.AppCore.Services.Interfaces;

namespace SyvaTro.AppCore.Models.CustomNumbers
{
    public class QuavitoMeasurementPropertyFormatInfo : IQuavitoMeasurementPropertyFormatInfo
    {
        #region Properties

        public string PropertyName { get; }

        /// <summary>
        /// The one property that can change after construction.
        /// </summary>
        public string ShortUnit { get; set; }

        public string Title { get; }

        private readonly string _translatedTitle;

        private readonly string _translatedTitleHyphenated;

        #endregion Properties

        #region Constructors

        public QuavitoMeasurementPropertyFormatInfo(string propertyName, string shortUnit, string title, string translatedTitle, string hyphenated)
        {
            PropertyName = propertyName;
            ShortUnit = shortUnit;
            Title = title;
            _translatedTitle = translatedTitle;
            _translatedTitleHyphenated = hyphenated;
        }

        #endregion Constructors

        public string TranslatedTitle(CultureInfo cultureInfo, bool hyphenated = default)
        {
            if (!hyphenated)
            {
                return _translatedTitle;
            }

            return _translatedTitleHyphenated;
        }
    }
}
