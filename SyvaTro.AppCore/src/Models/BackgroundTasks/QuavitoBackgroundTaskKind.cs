namespace SyvaTro.AppCore.Models.BackgroundTasks
{
    /// <summary>
    /// Saved as a number in the task JSON and read back by QuavitoBackgroundTaskConverter.
    /// </summary>
    public enum QuavitoBackgroundTaskKind
    {
        Download,
        Upload
    }
}
