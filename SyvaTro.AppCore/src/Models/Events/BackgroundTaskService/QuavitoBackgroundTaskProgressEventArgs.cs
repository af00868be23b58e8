/*
 * Payload for a progress change of a background task. It holds the task and both the old and new
 * progress values, so handlers can compare them. All three are set once in the constructor.
 */
using SyvaTro.AppCore.Models.BackgroundTasks;

namespace SyvaTro.AppCore.Models.Events.BackgroundTaskService
{
    /// <summary>
    ///     Event Args used for <see cref="QuavitoBackgroundTaskProgressEvent"/>
    /// </summary>
    public class QuavitoBackgroundTaskProgressEventArgs
    {
        public QuavitoBackgroundTaskProgressEventArgs(QuavitoBackgroundTask task, float newProgress, float oldProgress)
        {
            NewProgress = newProgress;
            OldProgress = oldProgress;
            Task = task;
        }

        public float OldProgress { get; }

        public float NewProgress { get; }

        public QuavitoBackgroundTask Task { get; }
    }
}
