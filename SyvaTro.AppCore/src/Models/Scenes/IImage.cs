namespace SyvaTro.AppCore.Models.Scenes
{
    /// <summary>
    /// The image of a view, by uri and pixel size.
    /// </summary>
    public interface IImage
    {
        string Uri { get; }

        int Width { get; }

        int Height { get; }
    }
}
