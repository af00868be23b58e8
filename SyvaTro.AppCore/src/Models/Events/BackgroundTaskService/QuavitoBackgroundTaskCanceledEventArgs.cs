/*
 * Payload for a canceled background task: the task and an error message, both fixed at
 * construction and read-only afterwards.
 */
using SyvaTro.AppCore.Models.BackgroundTasks;

namespace SyvaTro.AppCore.Models.Events.BackgroundTaskService
{
    public class QuavitoBackgroundTaskCanceledEventArgs
    {
        public QuavitoBackgroundTask Task { get; }

        public string ErrorMessage { get; }

        public QuavitoBackgroundTaskCanceledEventArgs(QuavitoBackgroundTask task, string errorMessage)
        {
            Task = task;
            ErrorMessage = errorMessage;
        }
    }
}
