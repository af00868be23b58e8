namespace SyvaTro.AppCore.Models.DataResolvers
{
    /// <summary>
    /// Which caches resolved data may be kept in.
    /// </summary>
    public enum CacheType
    {
        All,
        Disk
    }
}
