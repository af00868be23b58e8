/*
 * Adapts a SkiaRenderer to IPixelPositionTransformer by forwarding each request, clip flag
 * included, to the renderer's own GetPixelPosition.
 */
using System.Numerics;
using SyvaTro.Graphics3D.Skia;

namespace SyvaTro.SkiaCore.Projections
{
	public struct TransformFromSkiaRenderer : IPixelPositionTransformer
	{
		private readonly SkiaRenderer _renderer;

		public TransformFromSkiaRenderer(SkiaRenderer renderer)
		{
			_renderer = renderer;
		}

		public bool GetPixelPosition(Vector3 point, out Vector2 pixel, bool clip = true)
		{
			return _renderer.GetPixelPosition(point, out pixel, clip);
		}
	}
}
