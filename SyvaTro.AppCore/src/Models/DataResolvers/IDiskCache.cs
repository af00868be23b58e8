namespace SyvaTro.AppCore.Models.DataResolvers
{
    /// <summary>
    /// A platform's disk cache for resolved data, made by its resolver's CreateDiskCache.
    /// </summary>
    public interface IDiskCache
    {
    }
}
