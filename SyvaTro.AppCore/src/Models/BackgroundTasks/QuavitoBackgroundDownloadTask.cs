using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyvaTro.AppCore.Models.FileSystem;

namespace SyvaTro.AppCore.Models.BackgroundTasks
{
    /// <summary>
    /// The Kind initializer below puts Download into the saved JSON, and the converter switches on
    /// that value when reading it back.
    /// </summary>
    public class QuavitoBackgroundDownloadTask : QuavitoBackgroundTask
    {
        // ➡ Backing Fields

        string _fullPath;

        // ➡ Properties

        public override QuavitoBackgroundTaskKind Kind { get; internal set; } = QuavitoBackgroundTaskKind.Download;

        public FileKind FileKind { get; set; }

        public string RelativePath { get; set; }

        /// <summary>
        /// JsonProperty lets Newtonsoft use the internal setter when loading saved tasks. Every
        /// set, including during deserialization, refreshes UpdatedAt.
        /// </summary>
        [JsonProperty]
        /// <summary>
        /// Gets the final full path of the downloaded file in the File System.
        /// </summary>
        public string FullPath
        {
            get => _fullPath;

            internal set
            {
                _fullPath = value;

                UpdatedAt = DateTime.UtcNow;
            }
        }

        // ➡ Constructors

        public QuavitoBackgroundDownloadTask()
        { }

        /// <summary>
        /// The relative path is stored as given. FullPath is filled in later through its internal
        /// setter.
        /// </summary>
        public QuavitoBackgroundDownloadTask(Uri uri, string relativePath, string identifier = default, FileKind fileKind = FileKind.UserCreatedFile) : base(uri, identifier)
        {
            FileKind = fileKind;
            RelativePath = relativePath;
        }
    }

    /// <summary>
    /// Deserializing as the abstract base type goes through this converter, which picks the
    /// concrete class from "Kind".
    /// </summary>
    [JsonConverter(typeof(QuavitoBackgroundTaskConverter))]
    public abstract class QuavitoBackgroundTask
    {
        // ➡ Backing Fields

        float _progress;

        long? _internalIdentifier;

        // ➡ Properties

        /// <summary>
        /// Gets the ID the developer can assign to a background task so that it can be retrieved from the pending Task List.
        /// </summary>
        public string Identifier { get; set; }

        /// <summary>
        /// HttpHeaders and IsAppInBackground are not saved, so a reloaded task has null headers and
        /// false here.
        /// </summary>
        [JsonIgnore]
        public Dictionary<string, string> HttpHeaders { get; set; }

        [JsonIgnore]
        public bool IsAppInBackground { get; set; }

        /// <summary>
        /// A value set from JSON also stamps UpdatedAt.
        /// </summary>
        [JsonProperty]
        internal long? InternalIdentifier
        {
            get => _internalIdentifier;

            set
            {
                _internalIdentifier = value;

                UpdatedAt = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Gets the Kind of task.
        /// </summary>
        [JsonProperty]
        public abstract QuavitoBackgroundTaskKind Kind { get; internal set; }

        /// <summary>
        /// Gets the Priority of the task being executed in the background.
        /// </summary>
        public QuavitoBackgroundTaskPriority Priority { get; set; }

        /// <summary>
        /// Gets the progress of task being executed in the background.
        /// </summary>
        [JsonIgnore]
        public float Progress
        {
            get => _progress;

            set
            {
                _progress = value;

                UpdatedAt = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Gets the <see cref="Uri"/> corresponding to the resource to be downloaded.
        /// </summary>
        public Uri Uri { get; set; }

        [JsonProperty]
        public DateTime CreatedAt { get; internal set; }

        [JsonProperty]
        public DateTime UpdatedAt { get; internal set; }

        // ➡ Methods

        public QuavitoBackgroundTask()
        {
            // Both stamps start at the same instant. The setters of Progress, InternalIdentifier
            // and FullPath move UpdatedAt forward on each change.
            CreatedAt = UpdatedAt = DateTime.UtcNow;
        }

        public QuavitoBackgroundTask(Uri uri, string identifier = default) : this()
        {
            Uri = uri;
            // Without an identifier, the absolute URI is used, so uri must not be null.
            Identifier = identifier ?? uri.AbsoluteUri;
        }
    }

    /// <summary>
    /// Contract resolver for the inner deserialization of a concrete task type. It uses the default
    /// contract for that type instead of the attribute converter.
    /// </summary>
    public class BaseSpecifiedConcreteClassConverter : Newtonsoft.Json.Serialization.DefaultContractResolver
    {
        protected override Newtonsoft.Json.JsonConverter ResolveContractConverter(Type objectType)
        {
            if (typeof(QuavitoBackgroundTask).IsAssignableFrom(objectType) && !objectType.IsAbstract)
                return null; // pretend the converter is not specified (thus avoiding a stack overflow)
            return base.ResolveContractConverter(objectType);
        }
    }

    public class QuavitoBackgroundTaskConverter : JsonConverter
    {
        /// <summary>
        /// With CanWrite false, Newtonsoft writes tasks with its default serializer, so WriteJson
        /// is not called.
        /// </summary>
        public override bool CanWrite => false;

        private static readonly Newtonsoft.Json.JsonSerializerSettings _specifiedSubclassConversion = new Newtonsoft.Json.JsonSerializerSettings() { ContractResolver = new BaseSpecifiedConcreteClassConverter() };

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var jObject = Newtonsoft.Json.Linq.JObject.Load(reader);
            // "Kind" must be present and readable as an integer. A missing Kind fails here.
            var intKind =  jObject["Kind"].Value<int>();
            // Enum.ToObject accepts any integer, so an unknown kind reaches the default branch and
            // throws NotSupportedException.
            var enumKind = (QuavitoBackgroundTaskKind)Enum.ToObject(typeof(QuavitoBackgroundTaskKind), intKind);
            switch (enumKind)
            {
                // The loaded object is turned back into text and parsed again with the resolver
                // that skips this converter.
                case QuavitoBackgroundTaskKind.Download: return Newtonsoft.Json.JsonConvert.DeserializeObject<QuavitoBackgroundDownloadTask>(jObject.ToString(), _specifiedSubclassConversion);
                case QuavitoBackgroundTaskKind.Upload: return Newtonsoft.Json.JsonConvert.DeserializeObject<QuavitoBackgroundUploadTask>(jObject.ToString(), _specifiedSubclassConversion);
                default: throw new System.NotSupportedException($"{nameof(QuavitoBackgroundTask)} with kind: {enumKind} not supported.");
            } 
        }

        /// <summary>
        /// Matches only the abstract base type.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(QuavitoBackgroundTask);
        }
    }
}
