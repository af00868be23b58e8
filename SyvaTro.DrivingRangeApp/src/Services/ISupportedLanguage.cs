/*
 * Describes one selectable language: its native name, a translated name recomputed on each call,
 * its code and its culture.
 */
using System;
using System.Globalization;

namespace SyvaTro.DrivingRangeApp.Services
{
    public interface ISupportedLanguage
    {
        string LocalName { get; }

        Func<string> TranslatedName { get; }

        string LanguageCode { get; }

        CultureInfo CultureInfo { get; }
    }
}
