/*
 * Stores objects and URIs in a settings store as strings, with objects as JSON and URIs as
 * absolute or relative text, and reads them back with defaults.
 */
using System;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace SyvaTro.DrivingRangeApp.Extensions
{
    public static class SettingsExtensions
    {
        public static T GetObject<T>(this ISettings settings, string key, T defaultValue = default, string fileName = null)
        {
            // A key with no value, including one saved from a null object, returns defaultValue
            // without deserializing.
            var value = settings.GetValueOrDefault(key, null, fileName);
            return value == null ? defaultValue : JsonConvert.DeserializeObject<T>(value);
        }

        /// <summary>
        /// A null value is saved as null, which GetObject later reads back as its default.
        /// </summary>
        public static void AddOrUpdateObject<T>(this ISettings settings, string key, T value, string fileName = null) where T : class
        {
            string jsonValue = null;
            if (value != null)
            {
                jsonValue = JsonConvert.SerializeObject(value);
            }

            settings.AddOrUpdateValue(key, jsonValue, fileName);
        }

        public static Uri GetUriOrDefault(this ISettings settings, string key, string defaultValue, UriKind uriKind = UriKind.Absolute, string fileName = null)
        {
            // The stored text is tried first, then defaultValue, and if neither parses for the
            // given kind the result is null. For a missing key, both tries parse the default.
            return Uri.TryCreate(settings.GetValueOrDefault(key, defaultValue, fileName), uriKind, out Uri uri)
                ? uri
                : Uri.TryCreate(defaultValue, uriKind, out Uri defaultUri)
                    ? defaultUri
                    : null;
        }

        public static void AddOrUpdateUri(this ISettings settings, string key, Uri value, UriKind uriKind = UriKind.Absolute, string fileName = null)
        {
            // Relative mode stores only PathAndQuery of an absolute value, so scheme, host and
            // fragment are lost; a relative value is stored as given. A null value throws.
            settings.AddOrUpdateValue(key, uriKind == UriKind.Absolute ? value.AbsoluteUri : value.IsAbsoluteUri ? value.PathAndQuery : value.OriginalString, fileName);
        }
    }
}
