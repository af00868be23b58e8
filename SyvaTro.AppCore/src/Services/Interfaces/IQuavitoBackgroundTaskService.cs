namespace SyvaTro.AppCore.Services.Interfaces
{
    /// <summary>
    /// Runs downloads and uploads that go on while the app is in the background. Only
    /// QuavitoBackgroundTaskServiceBase names it; no caller reaches the service through it.
    /// </summary>
    public interface IQuavitoBackgroundTaskService
    {
    }
}
