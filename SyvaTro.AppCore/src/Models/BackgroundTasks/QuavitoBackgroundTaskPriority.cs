namespace SyvaTro.AppCore.Models.BackgroundTasks
{
    /// <summary>
    /// The priority a platform gives a background task; no level is named yet.
    /// </summary>
    public enum QuavitoBackgroundTaskPriority
    {
    }
}
