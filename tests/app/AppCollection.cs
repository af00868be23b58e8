using Xunit;

namespace SyvaTro.Tests.App
{
    /// <summary>
    /// The app's IoC container, its data folder and HOME belong to the whole process, so the app
    /// tests run one at a time.
    /// </summary>
    [CollectionDefinition("App", DisableParallelization = true)]
    public class AppCollection
    {
    }
}
