/*
 * Renders one dispersion group of four landing points through a top-down SkiaScene3dRenderer into
 * a bitmap. It then projects chosen world points with a Renderer on the same camera and checks
 * which pixels were painted. The points spread 40 m across the range and 10 m along it. The
 * outline should pass through both ends of the wide axis, while the center and a point equally far
 * downrange stay black.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using SkiaSharp;
using SyvaTro.Api.Measures;
using SyvaTro.AppCore.Extensions.DispersionEllipses;
using SyvaTro.Graphics3D;
using SyvaTro.Graphics3D.Projection;
using SyvaTro.SkiaCore.Skia3dRenderings;
using Xunit;

namespace SyvaTro.Tests.DispersionEllipses
{
    public class DispersionEllipseRenderingTests
    {
        [Fact]
        public void TheEllipseOfAGroupIsDrawnAroundItsLandingPointsAlongTheirSpread()
        {
            // Looking straight down on the landing area, downrange (+X) up on the image.
            var scene = new SkiaScene3dRenderer { Camera = new PerspectiveCamera(new Vector3(100, 80, 0), -Vector3.UnitY, Vector3.UnitX, 90), CanvasSize = new SKSize(400, 400) };
            var dispersion = new QuavitoCircleAndDispersionCircleRenderer { DebugEnabled = false, DispersionMainStrokeWidth = 2 };
            scene.AddChildRendering(dispersion);

            // Spread 20 m to either side and 5 m in length: the ellipse lies across the range.
            var landings = new[] { new Vector3(100, 0, -20), new Vector3(100, 0, 20), new Vector3(95, 0, 0), new Vector3(105, 0, 0) };
            // Each landing becomes its own shot under a new Guid, holding one "Flight"
            // BallPositions with that single position.
            var shots = landings.ToDictionary(_ => Guid.NewGuid(), l => new[] { new BallPositions(new[] { Landing(l) }) { Kind = "Flight" } });
            dispersion.AddBallPositionsToGroup(shots, Guid.NewGuid(), SKColors.Red);

            using var bitmap = new SKBitmap(400, 400);
            using (var canvas = new SKCanvas(bitmap))
            {
                canvas.Clear(SKColors.Black);
                scene.Render(canvas, 0, SKPoint.Empty, 1);
            }

            // Two deviations of the sideways spread (√200 m) on either side of the center.
            var renderer = new Renderer(scene.Camera, 400, 400);
            // The sideways values -20, 20, 0, 0 have mean 0 and squares summing to 800. Dividing
            // by 4 gives a variance of 200, so σ ≈ 14.14 m and two deviations ≈ 28.28 m.
            var sideways = (float)(2 * Math.Sqrt(200));
            Assert.NotEqual(SKColors.Black, PixelAt(bitmap, renderer, new Vector3(100, 0, sideways)));
            Assert.NotEqual(SKColors.Black, PixelAt(bitmap, renderer, new Vector3(100, 0, -sideways)));
            // The ellipse is expected as an outline only, so its center stays black.
            Assert.Equal(SKColors.Black, PixelAt(bitmap, renderer, new Vector3(100, 0, 0)));
            // Along the range, the values 95, 105, 100, 100 give a variance of 50 / 4 = 12.5, so
            // two deviations are only about 7.1 m. A point 28.28 m downrange lies well outside the
            // ellipse.
            Assert.Equal(SKColors.Black, PixelAt(bitmap, renderer, new Vector3(100 + sideways, 0, 0)));
        }

        private static SKColor PixelAt(SKBitmap bitmap, Renderer renderer, Vector3 world)
        {
            renderer.GetPixelPosition(world, out var pixel);
            // The projected position is rounded to the nearest pixel before sampling.
            return bitmap.GetPixel((int)Math.Round(pixel.X), (int)Math.Round(pixel.Y));
        }

        private static BallPosition Landing(Vector3 p) =>
            new BallPosition(5.0, new Vector3D<SyvaTro.Api.Measures.Units.Length, SyvaTro.Api.Measures.Units.Meters>(p.X, p.Y, p.Z), null);
    }
}
