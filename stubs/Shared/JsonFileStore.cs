// Shared by the stand-ins for Xamarin.Essentials, Plugin.Settings and Akavache (linked into each):
// the data folder they keep their files in, and a key/value store kept as one JSON file there.
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SyvaTro.Stubs
{
    internal sealed class JsonFileStore
    {
        /// <summary>
        /// Names the folder for all stored data; unset, a SyvaTro folder under the user's local
        /// application data is used.
        /// </summary>
        public const string DataDirectoryVariable = "SYVATRO_DATA_DIR";

        private static readonly object Gate = new object();
        private readonly string _fileName;

        public JsonFileStore(string fileName)
        {
            _fileName = fileName;
        }

        /// <summary>
        /// Read on each use, so a change of the variable applies from the next read or write.
        /// </summary>
        public static string DataDirectory
        {
            get
            {
                var directory = Environment.GetEnvironmentVariable(DataDirectoryVariable);
                return string.IsNullOrEmpty(directory)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "SyvaTro")
                    : directory;
            }
        }

        private string FilePath => Path.Combine(DataDirectory, _fileName);

        public T Get<T>(string key, T defaultValue)
        {
            lock (Gate)
            {
                return Load().TryGetValue(key, out var token) ? token.ToObject<T>() : defaultValue;
            }
        }

        /// <summary>
        /// A null value removes the key. Returns whether the stored data changed.
        /// </summary>
        public bool Set<T>(string key, T value)
        {
            lock (Gate)
            {
                var data = Load();
                data.TryGetValue(key, out var old);
                if (value == null)
                {
                    if (!data.Remove(key))
                    {
                        return false;
                    }
                }
                else
                {
                    var token = JToken.FromObject(value);
                    if (JToken.DeepEquals(old, token))
                    {
                        return false;
                    }
                    data[key] = token;
                }

                Save(data);
                return true;
            }
        }

        private JObject Load()
        {
            if (!File.Exists(FilePath))
            {
                return new JObject();
            }

            // Dates stay text, so a stored string that looks like a date reads back unchanged.
            using var reader = new JsonTextReader(new StreamReader(FilePath)) { DateParseHandling = DateParseHandling.None };
            return JObject.Load(reader);
        }

        private void Save(JObject data)
        {
            Directory.CreateDirectory(DataDirectory);
            var temporaryPath = FilePath + ".tmp";
            File.WriteAllText(temporaryPath, data.ToString(Formatting.Indented));
            File.Move(temporaryPath, FilePath, true);
        }
    }
}
