namespace SyvaTro.AppCore.Models.Scenes
{
    /// <summary>
    /// The resolution of a view's image relative to its nominal size.
    /// </summary>
    public enum ResolutionFactor
    {
        X1
    }
}
