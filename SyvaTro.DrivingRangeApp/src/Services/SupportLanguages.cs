/*
 * Defines the fixed set of languages the app can switch to, and the descriptor kept for each of
 * them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using SyvaTro.DrivingRangeApp.Resources;

namespace SyvaTro.DrivingRangeApp.Services
{
    /// <summary>
    /// TranslatedName is a delegate, so the resource string is read when it is called, in the UI
    /// culture current at that moment, not when the entry is built.
    /// </summary>
    public class SupportedLanguage : ISupportedLanguage {
        public SupportedLanguage(string localName, Func<string> translatedName, string languageCode, CultureInfo cultureInfo, string testIdentifierSuffix, char? matchCharacter)
        {
            LocalName = localName;
            TranslatedName = translatedName;
            LanguageCode = languageCode;
            CultureInfo = cultureInfo;
            TestIdentifierSuffix = testIdentifierSuffix;
            MatchCharacter = matchCharacter;
        }

        public string LocalName { get; }
        public Func<string> TranslatedName { get; }
        public string LanguageCode { get; }
        public string TestIdentifierSuffix { get; }
        public CultureInfo CultureInfo { get; }
        /// <summary>
        /// Set only for the Japanese and both Chinese entries; null for the rest.
        /// </summary>
        public char? MatchCharacter { get; }
    }

    public static class SupportedLanguages {
        /// <summary>
        /// Returns a new list on every call, so callers may change it freely. Order matters to
        /// LanguageService's first-match lookups: a bare zh prefix selects zh-CN before zh-TW.
        /// en-US must stay listed because it is the DefaultCulture fallback.
        /// </summary>
        public static List<SupportedLanguage> GetSupportedLanguages() {
            return new List<SupportedLanguage> {
                new SupportedLanguage("English", () => Strings.Settings_English, "en-US", new CultureInfo("en-US"), "English", null),
                new SupportedLanguage("Deutsch", () => Strings.Settings_German, "de-DE", new CultureInfo("de-DE"), "German", null),
                new SupportedLanguage("日本語", () => Strings.Settings_Japanese, "ja-JP", new CultureInfo("ja-JP"), "Japanese", 'ッ'),
                new SupportedLanguage("Française", () => Strings.Settings_French, "fr-FR", new CultureInfo("fr-FR"), "French", null),
                new SupportedLanguage("Español", () => Strings.Settings_Spanish, "es-ES", new CultureInfo("es-ES"), "Spanish", null),
                new SupportedLanguage("中文", () => Strings.Settings_Simplified_Chinese, "zh-CN", new CultureInfo("zh-CN"), "Chinese Simplified", '单'),
                new SupportedLanguage("繁體中文", () => Strings.Settings_Traditional_Chinese, "zh-TW", new CultureInfo("zh-TW"), "Chinese Traditional", '體'),
            };
        }
    }
}
