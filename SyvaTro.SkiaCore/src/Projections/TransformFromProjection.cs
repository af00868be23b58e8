/*
 * Adapts an IProjection to IPixelPositionTransformer by treating the projected point as a fraction
 * of the canvas and scaling it to pixels.
 */
using System.Numerics;
using SkiaSharp;
using SyvaTro.Api.Data;
using SyvaTro.Api.Devices.Camera;

namespace SyvaTro.SkiaCore.Projections
{
	public struct TransformFromProjection : IPixelPositionTransformer
	{
		private readonly IProjection _projection;

		private SKSize _canvasSize;

		public TransformFromProjection(IProjection projection, SKSize canvasSize)
		{
			_projection = projection;
			_canvasSize = canvasSize;
		}

		public bool GetPixelPosition(Vector3 point, out Vector2 pixel, bool clip = true)
		{
			Point pt = default;
			_projection.GetPixelPosition(new Vector3D(point.X, point.Y, point.Z), out pt);
			// For example, pt (0.5, 0.25) on an 800 by 600 canvas gives (400, 150). The clip
			// argument is ignored and the result is always true.
			pixel = new Vector2((float)pt.X*_canvasSize.Width, (float)pt.Y*_canvasSize.Height);
			return true;
		}
	}
}
