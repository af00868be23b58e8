using System;
using System.Collections.Generic;
using SyvaTro.AppCore.Models.BackgroundTasks;
using SyvaTro.AppCore.Models.FileSystem;

namespace SyvaTro.AppCore.Services.Interfaces
{
    /// <summary>
    /// Runs downloads and uploads that go on while the app is in the background.
    /// </summary>
    public interface IQuavitoBackgroundTaskService
    {
        IReadOnlyList<QuavitoBackgroundTask> InflightTasks { get; }

        QuavitoBackgroundDownloadTask Download(Uri uri, string relativePath, string identifier = null, FileKind fileKind = FileKind.UserCreatedFile);

        QuavitoBackgroundUploadTask Upload(Uri uri, string fullPath, string identifier = null);

        bool Cancel(string identifier);
    }
}
