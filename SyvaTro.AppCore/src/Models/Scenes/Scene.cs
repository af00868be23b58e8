using Newtonsoft.Json;

using System.IO;
using System.Numerics;

using SyvaTro.AppCore.Extensions.JsonConverters;

namespace SyvaTro.AppCore.Models.Scenes
{
    /// <summary>
    /// See <see cref="IScene"/> for doc.
    /// </summary>
    public class Scene : IScene
    {
        public string Name { get; set; }

        public string Model { get; set; }

        public Vector3 ModelOrigin { get; set; }

        public Vector2 Origin { get; set; }

        public Vector2 Reference { get; set; }

        public double[,] Transformation { get; set; }

        /// <summary>
        /// Newtonsoft.Json cannot create an interface-typed array by itself, so the converter is
        /// given View[] as the concrete type to read into.
        /// </summary>
        [JsonConverter(typeof(ConcreteConverter<View[]>))]
        public IView[] Views { get; set; }

        /// <summary>
        /// Kept out of the JSON, as are SceneVersion and FileStream below.
        /// </summary>
        [JsonIgnore]
        public string ScenePath { get; set; }

        [JsonIgnore]
        public int SceneVersion { get; set; }

        /// <summary>
        /// Used to hold a stream in case the file has been deleted
        /// during background extraction i.e os has cleaned the temp folder
        /// </summary>
        [JsonIgnore]
        internal Stream FileStream { get; set; }
    }
}
