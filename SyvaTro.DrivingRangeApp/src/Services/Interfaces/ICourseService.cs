/*
 * Prepares course data: sets metadata, downloads the splash screen and top views, and initializes
 * a bay, with hit area readiness reported through OnHitAreasInitializeDoneEvent and
 * IsHitAreasInitialized. Views are then looked up by view type for a bay or an optional id.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.DrivingRangeApp.Models.Courses;
using SyvaTro.Api.Range.Abstractions.Models;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    public interface ICourseService
    {
        Task<bool> SetCourseMetaData();
        Task DownloadCourseSplashScreen();
        Task DownloadTopViews();
        Task<bool> InitializeBay(Bay bay, bool addDownTheLineLandscape = false);
        
        event EventHandler<bool> OnHitAreasInitializeDoneEvent;
        bool IsHitAreasInitialized { get; }
        View GetView(ViewType viewType, Bay bay);
        View GetView(ViewType viewType, string id = null);

        string NativeImagePath { get; }
        string CourseSplashScreenPath { get; }

        /// <summary>
        /// Download function that takes a type string and a token and returns a stream.
        /// </summary>
        Func<string, CancellationToken, Task<Stream>> DownloadByTypeFunc { get; }

        Course Course { get; }
        CourseMetaData CourseMetaData { get; }
    }
}
