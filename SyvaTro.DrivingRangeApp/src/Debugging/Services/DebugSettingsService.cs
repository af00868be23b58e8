/*
 * Reads and writes every debug setting directly through Xamarin.Essentials Preferences with no
 * cached copy, so each get returns the currently stored value and each set persists at once. Each
 * key is the shared prefix plus the property's own name, so renaming a property leaves its old
 * value stored but unread, and the getter falls back to its default.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using SyvaTro.DrivingRangeApp.Debugging.Models;
using Xamarin.Essentials;

namespace SyvaTro.DrivingRangeApp.Debugging.Services
{
    /// <summary>
    /// Debug settings kept in Preferences under keys of their own, so they never overwrite the
    /// settings of the same name in SettingsService.
    /// </summary>
    public class DebugSettingsService : IDebugSettingsService
    {
        /// <summary>
        /// Changing this prefix makes every earlier stored debug value unreachable, so all
        /// properties read their defaults again.
        /// </summary>
        private const string Prefix = "Debug.";

        /// <summary>
        /// Boolean settings read false until they are first set.
        /// </summary>
        public bool IsDebugEnabled
        {
            get => Preferences.Get(Prefix + nameof(IsDebugEnabled), false);
            set => Preferences.Set(Prefix + nameof(IsDebugEnabled), value);
        }

        /// <summary>
        /// String settings read null until they are first set, so callers must handle a missing
        /// value.
        /// </summary>
        public string LastSelectedBay
        {
            get => Preferences.Get(Prefix + nameof(LastSelectedBay), default(string));
            set => Preferences.Set(Prefix + nameof(LastSelectedBay), value);
        }

        public string RenderServerUrl
        {
            get => Preferences.Get(Prefix + nameof(RenderServerUrl), default(string));
            set => Preferences.Set(Prefix + nameof(RenderServerUrl), value);
        }

        public string FileUploadUrl
        {
            get => Preferences.Get(Prefix + nameof(FileUploadUrl), default(string));
            set => Preferences.Set(Prefix + nameof(FileUploadUrl), value);
        }

        /// <summary>
        /// Stored as an ordinary preference string like the other settings here.
        /// </summary>
        public string FileUploadApiKey
        {
            get => Preferences.Get(Prefix + nameof(FileUploadApiKey), default(string));
            set => Preferences.Set(Prefix + nameof(FileUploadApiKey), value);
        }

        public string WifiSsid
        {
            get => Preferences.Get(Prefix + nameof(WifiSsid), default(string));
            set => Preferences.Set(Prefix + nameof(WifiSsid), value);
        }

        public string WifiPassphrase
        {
            get => Preferences.Get(Prefix + nameof(WifiPassphrase), default(string));
            set => Preferences.Set(Prefix + nameof(WifiPassphrase), value);
        }

        /// <summary>
        /// Stored independently of WifiSsid and WifiPassphrase; this class does not link the flag
        /// to those values.
        /// </summary>
        public bool UseDebugWifi
        {
            get => Preferences.Get(Prefix + nameof(UseDebugWifi), false);
            set => Preferences.Set(Prefix + nameof(UseDebugWifi), value);
        }

        /// <summary>
        /// Stored independently of DebugVersion; this class does not check that a version is
        /// present when the flag is true.
        /// </summary>
        public bool UseDebugVersion
        {
            get => Preferences.Get(Prefix + nameof(UseDebugVersion), false);
            set => Preferences.Set(Prefix + nameof(UseDebugVersion), value);
        }

        public string DebugVersion
        {
            get => Preferences.Get(Prefix + nameof(DebugVersion), default(string));
            set => Preferences.Set(Prefix + nameof(DebugVersion), value);
        }

        public bool IsFriendsFeatureEnabled
        {
            get => Preferences.Get(Prefix + nameof(IsFriendsFeatureEnabled), false);
            set => Preferences.Set(Prefix + nameof(IsFriendsFeatureEnabled), value);
        }

        public bool IsSalesDemoEnabled
        {
            get => Preferences.Get(Prefix + nameof(IsSalesDemoEnabled), false);
            set => Preferences.Set(Prefix + nameof(IsSalesDemoEnabled), value);
        }

        public bool DebugBullseyeChampionshipEnabled
        {
            get => Preferences.Get(Prefix + nameof(DebugBullseyeChampionshipEnabled), false);
            set => Preferences.Set(Prefix + nameof(DebugBullseyeChampionshipEnabled), value);
        }

        public bool DebugBullseyeChampionshipAvailable
        {
            get => Preferences.Get(Prefix + nameof(DebugBullseyeChampionshipAvailable), false);
            set => Preferences.Set(Prefix + nameof(DebugBullseyeChampionshipAvailable), value);
        }

        /// <summary>
        /// With no stored value, the default is evaluated at each read, so an unset end date
        /// returns the current UTC time and moves forward on every get.
        /// </summary>
        public DateTime DebugBullseyeChampionshipEndDate
        {
            get => Preferences.Get(Prefix + nameof(DebugBullseyeChampionshipEndDate), DateTime.UtcNow);
            set => Preferences.Set(Prefix + nameof(DebugBullseyeChampionshipEndDate), value);
        }

        /// <summary>
        /// A new list is read on every get; changes persist only when the list is assigned back.
        /// </summary>
        public List<SimulateShotPreset> SimulateShotPresets
        {
            // A missing or empty stored string gives a new empty list. Assigning null stores the
            // JSON text null, which then deserializes back to null rather than an empty list.
            get
            {
                string json = Preferences.Get(Prefix + nameof(SimulateShotPresets), default(string));
                return string.IsNullOrEmpty(json)
                    ? new List<SimulateShotPreset>()
                    : JsonConvert.DeserializeObject<List<SimulateShotPreset>>(json);
            }
            // The whole list is serialized into one JSON string under a single key. Saving
            // replaces every preset at once; there is no per-item update.
            set => Preferences.Set(Prefix + nameof(SimulateShotPresets), JsonConvert.SerializeObject(value));
        }
    }
}
