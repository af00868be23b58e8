/*
 * Keeps a list of in-flight background upload and download tasks that is saved in settings, and
 * leaves the actual transfers to platform subclasses through abstract hooks. The constructor
 * reloads the list and starts a thread-pool pass over it. That pass marks each saved download or
 * upload as finished if it already completed, and otherwise asks the subclass to resume it. The
 * public Download and Upload overloads build a task and hand it to the abstract transfer methods.
 * Cancel, AddBackgroundTask and RemoveBackgroundTask keep the shared Tasks list in step and write
 * it back to settings after each change. Outcomes are reported as canceled, finished or failed
 * events on the event service.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using SyvaTro.AppCore.Extensions;
using Plugin.Settings.Abstractions;
using SyvaTro.AppCore.Models.Events.BackgroundTaskService;
using System.Diagnostics.CodeAnalysis;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.AppCore.Models.BackgroundTasks;
using SyvaTro.AppCore.Models.FileSystem;
using System.Collections.Generic;

namespace SyvaTro.AppCore.Services
{
    /// <summary>
    /// Subclasses do the platform transfer while this base owns the Tasks list. Changes made in
    /// this class lock the list itself.
    /// </summary>
    public abstract class QuavitoBackgroundTaskServiceBase : IQuavitoBackgroundTaskService
    {
        /// <summary>
        /// Settings key under which the whole task list is stored as one object.
        /// </summary>
        public const string SettingsActiveTasksKey = "BackgroundTaskServiceActiveTasks";

        private readonly ISettings _settings;

        /// <summary>
        /// Shared by the resume thread and all callers. It is null when settings hold no list
        /// object, and then the resume pass does nothing.
        /// </summary>
        protected readonly List<QuavitoBackgroundTask> Tasks;

        protected IQuavitoEventService EventService { get; }
        protected IQuavitoFileSystemService FileSystemService { get; }
        protected ILogger Logger { get; }
        /// <summary>
        /// A read-only wrapper over the live Tasks list, not a copy, so it shows later adds and
        /// removes.
        /// </summary>
        public IReadOnlyList<QuavitoBackgroundTask> InflightTasks => Tasks.AsReadOnly();

        protected QuavitoBackgroundTaskServiceBase(ILogger logger, IQuavitoEventService eventService, IQuavitoFileSystemService fileSystemService)
        {
            EventService = eventService;
            FileSystemService = fileSystemService;
            Logger = logger;

            _settings = Plugin.Settings.CrossSettings.Current;
            // Tasks saved without an InternalIdentifier are dropped on load, which matches
            // AddBackgroundTask refusing such tasks. The ?. leaves Tasks null if settings return
            // null.
            Tasks = _settings.GetObject(SettingsActiveTasksKey, new List<QuavitoBackgroundTask>())?
                .Where(t => t.InternalIdentifier.HasValue).ToList();

            // Started without awaiting on a thread-pool thread, so resuming can overlap callers
            // and also the subclass constructor body, which runs after this base constructor.
            // Resume overrides should not depend on state that body sets.
            Task.Run(ResumeBackgroundsTasks);
        }

        public abstract bool Upload(QuavitoBackgroundUploadTask task);
        public abstract bool Download(QuavitoBackgroundTask task, object resumeData);
        protected abstract bool CancelDownload(QuavitoBackgroundTask task);
        protected abstract void ResumeDownload(QuavitoBackgroundTask backgroundTask);
        protected abstract void ResumeUpload(QuavitoBackgroundTask backgroundTask);
        protected abstract void StartDownload(QuavitoBackgroundTask backgroundTask);

        protected abstract void StartUpload(QuavitoBackgroundUploadTask backgroundTask);
        protected abstract void PurgeInternalDownloads();

        /// <summary>
        /// Returns null rather than throwing when the subclass rejects the new task.
        /// </summary>
        public virtual QuavitoBackgroundDownloadTask Download(Uri uri, string relativePath, string identifier = null, FileKind fileKind = FileKind.UserCreatedFile)
        {
            var backgroundTask = new QuavitoBackgroundDownloadTask(uri, relativePath, identifier, fileKind);

            if (!Download(backgroundTask))
            {
                return null;
            }

            return backgroundTask;
        }

        public virtual bool Download(QuavitoBackgroundDownloadTask task)
        {
            // A fresh download has no resume data, so null goes to the subclass hook.
            return Download(task, null);
        }

        public QuavitoBackgroundUploadTask Upload(Uri uri, string fullPath, string identifier = null)
        {
            var backgroundTask = new QuavitoBackgroundUploadTask(uri, fullPath, identifier);

            if (!Upload(backgroundTask))
            {
                return null;
            }

            return backgroundTask;
        }

        public bool Cancel(string identifier)
        {
            // Matches by Identifier only, on the live list, and cancels just the first match
            // through the download hook whatever the task kind.
            var downloadTask = InflightTasks.FirstOrDefault(t => t.Identifier == identifier);
            if (downloadTask == null)
            {
                return false;
            }

            try
            {
                // If the subclass declines, no event is published and the task stays tracked.
                if (!CancelDownload(downloadTask))
                {
                    return false;
                }

                this.EventService.GetEvent<QuavitoBackgroundTaskCanceledEvent>().Publish(
                    new QuavitoBackgroundTaskCanceledEventArgs(downloadTask, "Download canceled"));

                // Removing the task also rewrites the saved list.
                this.RemoveBackgroundTask(downloadTask);

                return true;
            }
            catch
            {
                // Any exception from the hook, the event or the removal is swallowed and reported
                // as false.
                return false;
            }
        }

        public bool Cancel(QuavitoBackgroundTask task)
        {
            // Only downloads can be cancelled here; other kinds throw NotSupportedException
            // instead of returning false.
            if (task.Kind == QuavitoBackgroundTaskKind.Download)
            {
                return Cancel(task.Identifier);
            }

            throw new NotSupportedException($"Tasks with {task.Kind} kind can't be canceled.");
        }

        protected virtual void ResumeBackgroundsTasks()
        {
            // Iterating a copy lets RemoveBackgroundTask change Tasks inside the loop without the
            // list enumerator throwing.
            var tasks = this.Tasks?.ToList();
            if (tasks == null)
            {
                return;
            }

            this.Logger.LogTrace($"ResumeBackgroundsTasks - will resume {tasks.Count} tasks");

            foreach (var task in tasks)
            {
                if (task is QuavitoBackgroundDownloadTask downloadTask)
                {
                    var relativePath = downloadTask.RelativePath;

                    // A download whose file already exists under its FileKind and relative path
                    // counts as complete. FullPath is filled in, progress is set to 1, and the
                    // task is reported finished and dropped.
                    if (FileSystemService.FileExists(downloadTask.FileKind, relativePath))
                    {
                        downloadTask.FullPath = FileSystemService.GetFullFilePath(downloadTask.FileKind, relativePath);

                        task.Progress = 1.0f;

                        this.EventService.GetEvent<QuavitoBackgroundTaskFinishedEvent>().Publish(task);

                        this.RemoveBackgroundTask(task);
                    }
                    else
                    {
                        try
                        {
                            // If resuming throws, the task is reported failed but not removed, so
                            // the next load tries it again.
                            this.ResumeDownload(task);
                            this.Logger.LogTrace("ResumeBackgroundsTasks - did resume download task with identifier: "
                                                 + task.Identifier + " from url: " + task.Uri);
                        }
                        catch (Exception e)
                        {
                            this.Logger.LogDebug($"Resuming download failed: {e.Message} - inner: {e.InnerException}");

                            this.EventService.GetEvent<QuavitoBackgroundTaskFailedEvent>()
                                .Publish(new QuavitoBackgroundTaskFailedEventArgs(task, "Resuming download failed"));
                        }
                    }
                }
                else if (task is QuavitoBackgroundUploadTask uploadTask)
                {
                    // Any upload that already has a status code counts as finished, whatever that
                    // code is.
                    if (uploadTask.StatusCode.HasValue)
                    {
                        task.Progress = 1.0f;

                        this.EventService.GetEvent<QuavitoBackgroundTaskFinishedEvent>().Publish(task);

                        this.RemoveBackgroundTask(task);
                    }
                    else
                    {
                        try
                        {
                            this.ResumeUpload(task);
                            this.Logger.LogTrace("ResumeBackgroundsTasks - did resume upload task with identifier: "
                                                 + task.Identifier + " from url: " + task.Uri);
                        }
                        catch (Exception e)
                        {
                            this.Logger.LogDebug($"Resuming upload failed: {e.Message} - inner: {e.InnerException}");

                            this.EventService.GetEvent<QuavitoBackgroundTaskFailedEvent>()
                                .Publish(new QuavitoBackgroundTaskFailedEventArgs(task, "Resuming download failed"));
                        }
                    }
                }
            }

            // Runs after the loop. Resume failures are caught above, so they do not skip it.
            this.PurgeInternalDownloads();
        }

        private void SaveToSettings()
        {
            // Writes the whole list, not a change, so every add or remove rewrites all saved
            // tasks.
            _settings.AddOrUpdateObject(SettingsActiveTasksKey, Tasks);
        }

        protected virtual bool AddBackgroundTask(QuavitoBackgroundTask task, bool saveSettings = true)
        {
            if (task == null)
            {
                return false;
            }

            // The constructor would drop a task without an InternalIdentifier on the next load, so
            // it is refused here.
            if (!task.InternalIdentifier.HasValue)
            {
                Logger.LogTrace("AddBackgroundTask InternalIdentifier has not value for Identifier " + task.Identifier);
                return false;
            }

            // Searches run on a snapshot outside the lock, while the changes below lock the live
            // list.
            var tasks = Tasks.ToList();
            // will the object has been added before we should update
            var existingTask = tasks.FirstOrDefault(t => t == task);
            // This exact instance is already tracked, so nothing changes, settings are not saved,
            // and the result is false.
            if (existingTask != null)
            {
                return false;
            }

            //Try to find by ID in case unique object has been recreated
            existingTask = tasks.FirstOrDefault(t => t.Identifier == task.Identifier);
            // A different object with the same Identifier replaces the old one and moves to the
            // end. For example, A, B with a rebuilt B added becomes A, B'.
            if (existingTask != null)
            {
                try
                {
                    // Both steps sit in one lock, so no other code that locks the list sees it
                    // with neither entry.
                    lock (Tasks)
                    {
                        Tasks.Remove(existingTask);
                        Tasks.Add(task);
                    }
                }
                catch (Exception e)
                {
                    Logger.LogError(e, $"Could not update existing background task with identifier: {task.Identifier} (internal identifier: {task.InternalIdentifier})");
                    return false;
                }
                Logger.LogTrace($"Did update existing background task identifier: {task.Identifier} (internal identifier: {task.InternalIdentifier})");
            }
            else
            {
                try
                {
                    lock (Tasks)
                    {
                        Tasks.Add(task);
                    }
                }
                catch (Exception e)
                {
                    Logger.LogError(e, $"Could not add background task with identifier: {task.Identifier} (internal identifier: {task.InternalIdentifier})");
                    return false;
                }
                Logger.LogTrace($"Did add new background task with identifier: {task.Identifier} (internal identifier: {task.InternalIdentifier})");
            }

            // Passing false lets a caller make several changes and save once.
            if (saveSettings)
            {
                SaveToSettings();
            }

            return true;
        }

        public virtual void RemoveBackgroundTask(QuavitoBackgroundTask task, bool saveSettings = true)
        {
            var tasks = Tasks.ToList();

            //First search for object reference
            var existingTask = tasks.FirstOrDefault(t => t == task);

            //If task has not been found by reference we are now looking upon its id as unique object could have been recreated
            if (existingTask == null)
            {
                existingTask = tasks.FirstOrDefault(t => t.Identifier == task.Identifier);
            }

            // If neither the reference nor the Identifier matches, nothing is removed, but
            // settings are still written when saveSettings is true.
            if (existingTask != null)
            {
                try
                {
                    lock (Tasks)
                    {
                        Tasks.Remove(existingTask);
                    }
                }
                catch (Exception e)
                {
                    // Removal errors are only logged, and the save below still runs.
                    Logger.LogError(e, $"Could not remove background task with identifier: {task.Identifier} (internal identifier: {task.InternalIdentifier})");
                }
            }

            if (saveSettings)
            {
                SaveToSettings();
            }
        }
    }
}
