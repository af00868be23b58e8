namespace SyvaTro.AppCore.Models.Scenes
{
    /// <summary>
    /// A rendered course scene: the views it was photographed from.
    /// </summary>
    public interface IScene
    {
        IView[] Views { get; }
    }
}
