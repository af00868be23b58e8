/*
 * Loads scene bundles, which are zip archives fetched through the data resolver, and reads view
 * images out of them. GetScene builds the scene from manifest.json plus the scene file it names.
 * Failing that, it converts a legacy course.json through ToSceneViews. It keeps the bundle stream
 * and the path on the scene. GetSceneView later reads that same stream, or resolves the path
 * again, under a lock keyed on the stream and copies the named image entry into memory. Each
 * resolve and each copy has its own 10-second timeout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Numerics;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SyvaTro.AppCore.Helpers;
using SyvaTro.AppCore.Models.DataResolvers;
using SyvaTro.AppCore.Models.Scenes;
using SyvaTro.AppCore.Services.Interfaces;

namespace SyvaTro.AppCore.Services
{
    public class QuavitoSceneReaderService : IQuavitoSceneReaderService
    {
        private readonly IQuavitoDataResolverService _dataResolverService;
        private readonly JsonSerializer _jsonSerializer;
        
        public QuavitoSceneReaderService(IQuavitoDataResolverService dataResolverService)
        {
            _dataResolverService = dataResolverService;
            _jsonSerializer = JsonSerializer.CreateDefault();
        }
        
        /// <summary>
        /// Reads a scene from the path
        /// </summary>
        /// <param name="path">path of the scene to look for; id, file path or resource uri</param>
        /// <param name="configuration">Configuration for data resolving</param>
        /// <returns>Returns a scene with all views for the scene, null if no data was resolved</returns>
        public async Task<IScene> GetScene(string path, DataResolverConfiguration configuration = null)
        {
            // Resolving the bundle is cancelled if it takes more than 10 seconds.
            var cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(10));
            var sceneBundle = await _dataResolverService.GetData(path, configuration, cancellationTokenSource.Token)
                .ConfigureAwait(false);

            // A result without a stream, such as a missing embedded resource, means there is no
            // scene.
            if (sceneBundle.Stream is null)
                return null;

            Scene scene = null;

            // leaveOpen is true, so the bundle stream outlives the archive and GetSceneView can
            // reuse it.
            using (var archive = new ZipArchive(sceneBundle.Stream, ZipArchiveMode.Read, true))
            {
                // Entries are matched on file name only, so the first manifest.json in any folder
                // of the archive is used.
                var manifestEntry = archive.Entries.FirstOrDefault(e => e.Name == "manifest.json");
                if (manifestEntry != null)
                {
                    using (var streamReader = new StreamReader(manifestEntry.Open()))
                    using (var jsonTextReader = new JsonTextReader(streamReader))
                    {
                        var manifest = _jsonSerializer.Deserialize<Manifest>(jsonTextReader);
                        
                        // SceneFile defaults to "scene.json". If no entry has that name, scene
                        // stays null and the method throws below.
                        var entry = archive.Entries.FirstOrDefault(e => e.Name == manifest.SceneFile);
                        if (entry != null)
                        {
                            using (var sceneStreamReader = new StreamReader(entry.Open()))
                            using (var sceneJsonTextReader = new JsonTextReader(sceneStreamReader))
                            {
                                scene = _jsonSerializer.Deserialize<Scene>(sceneJsonTextReader);
                                // Manifest.Version defaults to 2, so a manifest that omits it
                                // stamps 2 onto the scene.
                                scene.SceneVersion = manifest.Version;
                            }
                        }
                    }
                }
                else
                {
                    var courseEntry = archive.Entries.FirstOrDefault(e => e.Name == "course.json");
                    if (courseEntry != null)
                    {
                        using (var streamReader = new StreamReader(courseEntry.Open()))
                        using (var jsonTextReader = new JsonTextReader(streamReader))
                        {
                            // Legacy points keep only elements 0 and 2, so a tee of [10, 0, 250]
                            // becomes the origin (10, 250).
                            var course = _jsonSerializer.Deserialize<Course>(jsonTextReader);
                            // Views from the four groups are flattened into one array in the order
                            // Launch, Side, Top, Landing.
                            scene = new Scene
                            {
                                Name = course.Name,
                                Reference = new Vector2((float) course.Target[0], (float) course.Target[2]),
                                Origin = new Vector2((float) course.Tee[0], (float) course.Tee[2]),
                                Views = new IView[][]
                                {
                                    ToSceneViews(course.Launch, "Launch"),
                                    ToSceneViews(course.Side, "Side"),
                                    ToSceneViews(course.Top, "Top"),
                                    ToSceneViews(course.Landing, "Landing")
                                }.SelectMany(c => c).ToArray()
                            };
                        }
                    }
                }
            }

            // Reached when neither layout yields a scene, including a manifest whose scene file is
            // absent.
            if (scene == null)
                throw new FileNotFoundException("No scene file found at " + path);
            // The open stream is kept so GetSceneView can read images without resolving again.
            // ScenePath is its fallback.
            scene.FileStream = sceneBundle.Stream;
            scene.ScenePath = path;

            return scene;
        }

        /// <summary>
        /// Reads the image of a view from a scene
        /// </summary>
        /// <param name="scene">Scene holding the view</param>
        /// <param name="view">View to get the image for</param>
        /// <param name="configuration">Configuration for data resolving</param>
        /// <returns>Returns the image stream of the view, null if the scene has no data</returns>
        public async Task<Stream> GetSceneView(IScene scene, IView view, DataResolverConfiguration configuration = null)
        {
            Stream sceneStream = null;
            // Only Scene instances carry a stream or path. Any other IScene gives null.
            if (scene is Scene sceneWithStream && sceneWithStream.FileStream != null)
            {
                sceneStream = sceneWithStream.FileStream;
            }
            else if (scene is Scene sceneWithPath && !string.IsNullOrWhiteSpace(sceneWithPath.ScenePath))
            {
                var cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(10));
                var sceneBundle = await _dataResolverService.GetData(sceneWithPath.ScenePath, configuration, cancellationTokenSource.Token)
                    .ConfigureAwait(false);
                sceneStream = sceneBundle.Stream;
            }

            if (sceneStream == null)
                return null;
            
            var output = new MemoryStream();
            // The lock comes from AsyncDuplicateLock keyed on the stream object, because every
            // archive opened here seeks the same shared stream.
            using (await AsyncDuplicateLock.LockAsync(sceneStream).ConfigureAwait(false))
            using (var archive = new ZipArchive(sceneStream, ZipArchiveMode.Read, true))
            {
                // The view's Image.Uri is compared with entry file names only, so the image may
                // sit in any folder of the archive.
                var entry = archive.Entries.FirstOrDefault(e => e.Name == view.Image.Uri);
                if (entry == null)
                    throw new FileNotFoundException(view.Image.Uri + " was not found in the scene");

                var cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(10));
                // Copies in 81920-byte chunks and is cancelled after 10 seconds.
                await entry.Open().CopyToAsync(output, 81920, cancellationTokenSource.Token).ConfigureAwait(false);
            }

            // Rewound and wrapped by Stream.Synchronized, so the caller gets a synchronized stream
            // positioned at byte 0.
            output.Seek(0, SeekOrigin.Begin);
            return Stream.Synchronized(output);
        }

        /// <summary>
        /// Reads the image of a view from a scene
        /// </summary>
        /// <param name="scene">Scene holding the view</param>
        /// <param name="viewId">Id of the view</param>
        /// <param name="configuration">Configuration for data resolving</param>
        /// <returns>Returns the image stream of the view, null if the scene has no data</returns>
        public Task<Stream> GetSceneView(IScene scene, string viewId, DataResolverConfiguration configuration = null)
        {
            // Finds the view by Id. For legacy courses the Id is the image file name without its
            // extension.
            var view = scene.Views.FirstOrDefault(v => v.Id == viewId);
            return GetSceneView(scene, view, configuration);
        }

        protected virtual IView[] ToSceneViews(IEnumerable<Course.View> courseViews, string kind)
        {
            var views = new List<IView>();
            foreach (var courseView in courseViews)
            {
                // The Id falls back to the view name when the image has no Uri;
                // "views/launch_01.png" gives "launch_01". Camera arrays need three entries, read
                // as x, y, z.
                var view = new View
                {
                    Id = Path.GetFileNameWithoutExtension(courseView.Image.Uri ?? courseView.Name),
                    Name = courseView.Name,
                    Kind = kind,
                    Camera = new Camera
                    {
                        Position = new Vector3((float) courseView.Camera.Position[0], (float) courseView.Camera.Position[1], (float) courseView.Camera.Position[2]),
                        LookAt = new Vector3((float) courseView.Camera.LookAt[0], (float) courseView.Camera.LookAt[1], (float) courseView.Camera.LookAt[2]),
                        FieldOfView = (float) courseView.Camera.FieldOfView
                    },
                    Image = new Image
                    {
                        Uri = courseView.Image.Uri,
                        Width = courseView.Image.Width,
                        Height = courseView.Image.Height,
                        AspectRatio = CalculateAspectRatio(courseView.Image.Width, courseView.Image.Height),
                        ResolutionFactor = ResolutionFactor.X1
                        
                    }
                };

                views.Add(view);
            }
            return views.ToArray();
        }

        /// <summary>
        /// Uses float division: 1920 by 1080 gives about 1.778. A height of 0 gives infinity, or
        /// NaN when both sides are 0.
        /// </summary>
        protected virtual float CalculateAspectRatio(int width, int height)
        {
            return (float)width / height;
        }
    }
}
