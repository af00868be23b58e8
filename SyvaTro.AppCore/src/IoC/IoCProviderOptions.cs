namespace SyvaTro.AppCore.IoC
{
    /// <summary>
    /// Options for a type registration.
    /// </summary>
    public enum IoCProviderOptions
    {
        None,
        AllowCircularDependencies
    }
}
