namespace SyvaTro.AppCore.IoC
{
    /// <summary>
    /// A set of registrations, loaded by QuavitoIocProvider when it is built.
    /// </summary>
    public interface IQuavitoIoCModule
    {
        void Load(IQuavitoIoCProvider provider);
    }
}
