using System.Numerics;

namespace SyvaTro.AppCore.Models.Scenes
{
    /// <summary>
    /// The camera of a view, in world coordinates; FieldOfView is the vertical one.
    /// </summary>
    public interface ICamera
    {
        Vector3 Position { get; }

        Vector3 LookAt { get; }

        Vector3? UpDirection { get; }

        float FieldOfView { get; }

        float Roll { get; }
    }
}
