/*
 * Describes a bundle's manifest.json. The scene reader uses SceneFile to find the scene entry and
 * copies Version onto the scene.
 */
namespace SyvaTro.AppCore.Models.Scenes
{
    public class Manifest
    {
        public string Name { get; set; }

        public int Version { get; set; } = 2;

        public string SceneFile { get; set; } = "scene.json";

        public bool LegacyMode { get; set; }

        public string CourseForgeVersion { get; set; }

        public string UnityVersion { get; set; }
    }
}
