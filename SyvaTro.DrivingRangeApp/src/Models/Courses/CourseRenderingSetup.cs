/*
 * Holds camera and site settings taken from a course view and its metadata, and turns the view
 * into a rendering scene with a single view. The constructor copies camera values into settable
 * properties. ToScene, however, rebuilds the camera from the stored view. Only the computed
 * UpDirection reflects this object's state; changes to Position, LookAt, FieldOfViewVertical,
 * Roll, SiteOffset or GroundHeight do not reach the scene.
 */
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using SyvaTro.AppCore.Models.Scenes;
using SyvaTro.DrivingRangeApp.Constants;
using SceneModels = SyvaTro.AppCore.Models.Scenes;

namespace SyvaTro.DrivingRangeApp.Models.Courses
{
    public class CourseRenderingSetup
    {
        private static readonly Vector3 _defaultUpDirection = Vector3.UnitY;
        private readonly View _view;

        public CourseRenderingSetup(View view, CourseMetaData metaData, ViewType viewType)
        {
            _view = view;
            FieldOfViewVertical = view.Camera.FieldOfView;
            Position = view.Camera.Position;
            LookAt = view.Camera.LookAt;
            SiteOffset = metaData.SiteOffset;
            GroundHeight = metaData.GroundHeight;
            ViewType = viewType;
            Roll = view.Camera.Roll;
        }
        
        public ViewType ViewType { get; set; }

        public Vector3? CustomUpDirection { get; set; }

        /// <summary>
        /// Precedence is an explicit CustomUpDirection first, then the X axis for view types listed
        /// in TopViewUpDirections, then the Y axis. For example, a listed type with no custom value
        /// gets (1, 0, 0).
        /// </summary>
        public Vector3 UpDirection
        {
            get
            {
                if (CustomUpDirection.HasValue)
                {
                    return CustomUpDirection.Value;
                }

                if (CourseSettingsConstants.TopViewUpDirections.Contains(ViewType))
                {
                    return Vector3.UnitX;
                }

                return _defaultUpDirection;
            }
        }

        public Vector3 Position { get; set; }

        public Vector3 LookAt { get; set; }

        public Vector3 SiteOffset { get; set; }

        public float GroundHeight { get; set; }

        public float FieldOfViewVertical { get; set; }

        public float Roll { get; set; }

        public IScene ToScene()
        {
            // AspectRatio casts to float before dividing: 1920 by 1080 gives about 1.78, where
            // integer division would give 1. A zero height gives infinity, or NaN if the width is
            // also zero, rather than an exception. _view.Tags must be non-null, though its values
            // may be null.
            var view = new SceneModels.View()
            {
                Camera = new SceneModels.Camera
                {
                    FieldOfView = _view.Camera.FieldOfView,
                    LookAt = _view.Camera.LookAt,
                    Position = _view.Camera.Position,
                    Roll = _view.Camera.Roll,
                    UpDirection = UpDirection
                },
                Name = _view.Name,
                Image = new SceneModels.Image
                {
                    Height = _view.Image.Height,
                    Width = _view.Image.Width,
                    Uri = _view.Image.Uri,
                    AspectRatio = (float) _view.Image.Width / _view.Image.Height
                },
                Kind = _view.Type,
                Tags = new Dictionary<string, string>()
                {
                    { "Angle", _view.Tags.Angle },
                    { "BayId", _view.Tags.BayId },
                    { "BayName", _view.Tags.BayName },
                    { "ResolutionId", _view.Tags.ResolutionId },
                    { "TargetId", _view.Tags.TargetId },
                    { "TargetName", _view.Tags.TargetName },
                }
            };

            // Only hit-area views carry vertices into the scene; other view kinds leave Vertices
            // unset.
            if (_view is HitArea hitArea)
            {
                view.Vertices = hitArea.Vertices;
            }
            
            return new SceneModels.Scene()
            {
                Views = new SceneModels.IView[]
                {
                    view
                }
            };
        }
    }
}
