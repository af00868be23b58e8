/*
 * Skia renderer extensions that draw reference grids on the XZ plane, with an optional transform:
 * a square grid of lines, and a polar grid of spokes and rings.
 */
using System;
using System.Numerics;
using SkiaSharp;
using SyvaTro.Graphics3D.Skia;

namespace SyvaTro.Graphics3D
{
	public static class RenderHelper
	{
		/// <param name="transform">Transform on XZ-plane</param>
		public static void DrawGrid(this SkiaRenderer skiaRenderer,
			float size = 10,
			int divisions = 10,
			SKColor? centerLineColor = null,
			SKColor? gridColor = null,
			Matrix4x4? transform = null,
			float thickness = 1)
		{
			var centerLine = divisions / 2;
			var stepWidth = size / divisions;

			var center = size / 2f;

			var m = transform ?? Matrix4x4.Identity;

			using (var paintCenter = new SKPaint { Color = centerLineColor ?? SKColor.Parse("#444444"), IsAntialias = true, IsStroke = true, StrokeWidth = thickness })
			using (var paintGrid = new SKPaint { Color = gridColor ?? SKColor.Parse("#888888"), IsAntialias = true, IsStroke = true, StrokeWidth = thickness })
			{
				var line = 0f;
				var pos = -center;

				for(; line <= divisions; ++line)
				{
					var paint = Math.Abs(line - centerLine) < float.Epsilon ? paintCenter : paintGrid;

					// Each line is transformed first and then given divisions − 1 inserted points;
					// a divisions value below 2 makes Interpolate throw
					// ArgumentOutOfRangeException.
					var geometry = new Geometry(new PolyLine(new Vector3(-center, 0, pos), new Vector3(center, 0, pos)).Transform(m).Interpolate(divisions - 1),
						new PolyLine(new Vector3(pos, 0, -center), new Vector3(pos, 0, center)).Transform(m).Interpolate(divisions - 1));

					// The points are already transformed, so no further transform is passed.
					skiaRenderer.Draw(geometry, paint, null);

					pos += stepWidth;
				}
			}
		}

		public static void DrawPolarGrid(this SkiaRenderer skiaRenderer,
			float radius = 10f,
			int radials = 16,
			int circles = 8,
			int divisions = 10,
			SKColor? color1 = null,
			SKColor? color2 = null,
			Matrix4x4? transform = null)
		{
			using (var paint1 = new SKPaint { Color = color1 ?? SKColor.Parse("#444444"), IsAntialias = true, IsStroke = true })
			using (var paint2 = new SKPaint { Color = color2 ?? SKColor.Parse("#888888"), IsAntialias = true, IsStroke = true })
			{
				// The loop runs radials + 1 times, so the last spoke, at 2π, overlaps the first;
				// spokes alternate paints by the parity of their index.
				for(int i = 0; i <= radials; ++i)
				{
					var radial = i / (float)radials * (2 * Math.PI);
					var dx = (float)(Math.Sin(radial) * radius);
					var dy = (float)(Math.Cos(radial) * radius);
					var paint = i % 2 == 0 ? paint1 : paint2;

					skiaRenderer.Draw(new PolyLine(
						new Vector3(0, 0, 0),
						new Vector3(dx, 0, dy)), paint, transform);
				}

				for(int i = 0; i <= circles; ++i)
				{
					var paint = i % 2 == 0 ? paint1 : paint2;
					// Rings shrink by radius/circles at each step, and the last ring (i = circles)
					// has radius 0; with radius 10 and circles 8 the radii are 10, 8.75, …, 0.
					var cr = radius - (radius / circles) * i;

					var circle = GeometryHelper.CreateCircle(cr, divisions);

					skiaRenderer.Draw(circle, paint, transform);
				}
			}
		}
	}
}
