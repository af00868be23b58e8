using Newtonsoft.Json;

using System.Collections.Generic;
using System.Numerics;

using SyvaTro.AppCore.Extensions.JsonConverters;

namespace SyvaTro.AppCore.Models.Scenes
{
    /// <summary>
    /// See <see cref="IView"/> for doc.
    /// </summary>
    public class View : IView
    {
        public string Name { get; set; }

        public string Id { get; set; }

        /// <summary>
        /// On cameras this is the Depth texture
        /// </summary>
        [JsonConverter(typeof(ConcreteConverter<Image>))]
        public IImage Image { get; set; }

        /// <summary>
        /// As with Image, this interface-typed member is read through a converter given the
        /// concrete struct type.
        /// </summary>
        [JsonConverter(typeof(ConcreteConverter<Camera>))]
        public ICamera Camera { get; set; }

        public string Kind { get; set; }

        /// <summary>
        /// Stays null unless set; nothing here creates an empty dictionary.
        /// </summary>
        public IDictionary<string, string> Tags { get; set; }

        /// <summary>
        /// Vertices in back projected mode
        /// </summary>
        public Vector3[] Vertices { get; set; }
    }
}
