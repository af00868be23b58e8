/*
 * Projects world-space points and polylines to pixels for one camera and a fixed pixel size.
 * Setting the camera recomputes the view-projection matrix, the viewport and the clip planes
 * together. Projection clips first, then divides by W, applies any perspective distortion, and
 * maps to pixels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using SyvaTro.Graphics3D.Projection;

namespace SyvaTro.Graphics3D
{
	public class Renderer
	{
		private Camera _camera;
		private float _aspect;
		private IReadOnlyCollection<Plane> _clipPlanes;

		public Camera Camera
		{
			get => _camera;
			set
			{
				// SwapCamera throws ArgumentNullException on null before anything changes, and it
				// writes ViewProjection and Viewport itself.
				var swapped = SwapCamera(value);
				_camera = swapped.camera;
				_clipPlanes = swapped.clipPlanes;
				_aspect = swapped.aspect;
			}
		}

		public int Width { get; }
		public int Height { get; }

		public Matrix4x4 ViewProjection { get; private set; }
		public Matrix4x4 Viewport { get; private set; }

		public int PointCount { get; protected set; }
		public int RenderedPointCount { get; protected set; }

		public ClipHelper Clip => new ClipHelper(_clipPlanes);

		public Renderer(Camera camera, int width, int height)
		{
			if (camera == null)
				throw new ArgumentNullException(nameof(camera));

			Width = width;
			Height = height;
			// Width and Height must be set first, because SwapCamera derives the aspect ratio and
			// the viewport from them.
			var swapped = SwapCamera(camera);

			_camera = swapped.camera;
			_clipPlanes = swapped.clipPlanes;
			_aspect = swapped.aspect;
		}

		private (Camera camera, IReadOnlyCollection<Plane> clipPlanes, float aspect) SwapCamera(Camera camera)
		{
			if (camera == null)
				throw new ArgumentNullException(nameof(camera));

			var aspect = (float)Width / Height;
			var view = camera.GetViewMatrix();
			var projection = camera.GetProjectionMatrix(aspect);

			// System.Numerics multiplies row vectors, so this product applies the view first and
			// then the projection.
			ViewProjection = view * projection;

			// The viewport maps clip X from −1..1 to 0..Width, flips Y so that +1 becomes row 0,
			// and discards Z; at 800×600, clip (0.5, 0.5) lands on pixel (600, 150).
			var dx = Width / 2F;
			var dy = Height / 2F;

			// The Matrix4x4 constructor expects its arguments in row-major order.
			Viewport = new Matrix4x4(dx, 0, 0, 0,
				0, -dy, 0, 0,
				0, 0, 0, 0,
				dx, dy, 0, 1);

			var clipPlanes = new ClipHelper(ViewProjection).ClipPlanes;
			return (camera, clipPlanes, aspect);
		}

		/// <summary>
		/// With limitToCamera false, points behind the camera are still projected and may give
		/// meaningless pixels.
		/// </summary>
		public bool GetPixelPosition(Vector3 point, out Vector2 pixel, bool limitToCamera = true)
		{
			if (!limitToCamera || Clip.TestPoint(point))
			{
				pixel = Transform(point);
				return true;
			}
			pixel = default(Vector2);
			return false;
		}

		protected Vector3 WorldSpaceToClipSpace(Vector3 v3)
		{
			var transformed = Vector4.Transform(v3, ViewProjection);

			// Other cameras get only the W divide; a perspective camera also passes the divided X
			// and Y through its distortion, along with the stored aspect ratio.
			if (!(Camera is PerspectiveCamera perspectiveCamera))
				return new Vector3(transformed.X / transformed.W, transformed.Y / transformed.W, transformed.Z / transformed.W);

			var v2 = new Vector2(transformed.X / transformed.W, transformed.Y / transformed.W);
			v2 = perspectiveCamera.Distortion.Apply(v2, _aspect);
			return new Vector3(v2, transformed.Z / transformed.W);
		}

		protected Vector2 ClipSpaceToScreenSpace(Vector3 v3)
		{
			v3 = Vector3.Transform(v3, Viewport);
			return new Vector2(v3.X, v3.Y);
		}

		protected Vector2 Transform(Vector3 v)
		{
			return ClipSpaceToScreenSpace(WorldSpaceToClipSpace(v));
		}

		protected Vector2[][] ProjectLines(IEnumerable<PolyLine> lines)
		{
			var clipped = Clip.ClipPath(lines);

			if (!clipped.Any())
				return new Vector2[0][];

			return clipped.Select(l => l.Select(Transform).ToArray()).ToArray();
		}

		protected Vector2[] ProjectPolygon(PolyLine polygon)
		{
			var clipped = Clip.ClipPolygon(polygon);

			if (!clipped.Any())
				return new Vector2[0];

			return clipped.Select(Transform).ToArray();
		}

		private sealed class RestoreClipPlanes : IDisposable
		{
			private readonly Renderer _renderer;
			private readonly IReadOnlyCollection<Plane> _clipPlanes;

			public RestoreClipPlanes(Renderer renderer, IReadOnlyCollection<Plane> clipPlanes)
			{
				_renderer = renderer;
				_clipPlanes = clipPlanes;
			}

			public void Dispose()
			{
				_renderer._clipPlanes = _clipPlanes;
			}
		}

		/// <summary>
		/// Appends planes to the current set and returns an object whose Dispose puts back the set
		/// it captured, so nested scopes must be disposed in reverse order.
		/// </summary>
		public IDisposable ClipPlanes(params Plane[] planes)
		{
			var restore = new RestoreClipPlanes(this, _clipPlanes);

			_clipPlanes = _clipPlanes.Concat(planes).ToArray();

			return restore;
		}
	}
}
