using System;
using System.Linq;
using System.Numerics;
using SkiaSharp;

namespace SyvaTro.Graphics3D.Skia
{
	/// <summary>
	/// Draws world-space lines and planes onto a Skia canvas through the camera. Pixel positions are
	/// those of <see cref="Renderer"/>, so 2D drawing at them lines up with the 3D drawing.
	/// </summary>
	public class SkiaRenderer : Renderer
	{
		public SKCanvas Canvas { get; }

		/// <summary>
		/// Uses the canvas's device size as the picture size.
		/// </summary>
		public SkiaRenderer(SKCanvas canvas, Camera camera, bool verticalMirror = true)
			: this(canvas, camera, canvas.DeviceClipBounds.Width, canvas.DeviceClipBounds.Height, verticalMirror)
		{
		}

		/// <summary>
		/// The viewport already mirrors the upward y of clip space into Skia's downward y. Without
		/// verticalMirror the canvas is flipped back, for the rest of its drawing, to suit a canvas
		/// whose y grows upward.
		/// </summary>
		public SkiaRenderer(SKCanvas canvas, Camera camera, int width, int height, bool verticalMirror = true)
			: base(camera, width, height)
		{
			Canvas = canvas;
			if (!verticalMirror)
				canvas.Scale(1, -1, 0, height / 2f);
		}

		public void Draw(Geometry geometry, SKPaint paint, Matrix4x4? transform = null)
		{
			foreach (var line in geometry)
			{
				Draw(line, paint, transform);
			}
		}

		/// <summary>
		/// A closed line drawn with a filling paint is clipped as a polygon, so the fill stays
		/// closed where the camera cuts it; otherwise each visible run is stroked on its own.
		/// </summary>
		public void Draw(PolyLine line, SKPaint paint, Matrix4x4? transform = null)
		{
			line = line.Transform(transform ?? Matrix4x4.Identity);
			PointCount += line.Count;

			using (var path = new SKPath())
			{
				var runs = line.IsClosed && paint.Style != SKPaintStyle.Stroke
					? new[] { ProjectPolygon(line) }
					: ProjectLines(new[] { line });

				foreach (var run in runs.Where(r => r.Length > 0))
				{
					path.AddPoly(run.Select(p => new SKPoint(p.X, p.Y)).ToArray(), line.IsClosed && runs.Length == 1);
					RenderedPointCount += run.Length;
				}

				Canvas.DrawPath(path, paint);
			}
		}

		/// <summary>
		/// Until the result is disposed, canvas point (u, v) is drawn where the world point
		/// origin + u * xAxis + v * yAxis appears. A plane maps to the screen by a perspective
		/// matrix, which Skia applies to all drawing; lens distortion is not applied to it.
		/// </summary>
		public IDisposable DrawOnPlane(Vector3 origin, Vector3 xAxis, Vector3 yAxis)
		{
			var toScreen = ViewProjection * Viewport;
			var x = Vector4.Transform(new Vector4(xAxis, 0), toScreen);
			var y = Vector4.Transform(new Vector4(yAxis, 0), toScreen);
			var o = Vector4.Transform(new Vector4(origin, 1), toScreen);
			var planeToScreen = new SKMatrix(x.X, y.X, o.X, x.Y, y.Y, o.Y, x.W, y.W, o.W);

			var restore = new SKAutoCanvasRestore(Canvas);
			Canvas.Concat(ref planeToScreen);
			return restore;
		}
	}
}
