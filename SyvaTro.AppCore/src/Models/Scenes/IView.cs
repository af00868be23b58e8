namespace SyvaTro.AppCore.Models.Scenes
{
    /// <summary>
    /// One view of a scene: its image and the camera it was taken with.
    /// </summary>
    public interface IView
    {
        string Id { get; }

        string Kind { get; }

        IImage Image { get; }

        ICamera Camera { get; }
    }
}
