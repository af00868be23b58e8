namespace SyvaTro.AppCore.Models.DataResolvers
{
    /// <summary>
    /// Where resolved data came from.
    /// </summary>
    public enum LoadingResult
    {
        ApplicationBundle,
        CompiledResource,
        EmbeddedResource,
        Disk
    }
}
