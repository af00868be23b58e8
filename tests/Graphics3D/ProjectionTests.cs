/*
 * Checks the perspective projection from world points to pixels. The camera sits 10 m behind the
 * origin at 2 m height, looks along +X with +Y up, and has a 90° field of view. The Renderer tests
 * check where points land, and that points behind the camera are rejected unless limitToCamera is
 * false. The SkiaRenderer tests draw into a bitmap and sample the pixels that the same projection
 * gives, covering drawing on a plane and clipping a line at the camera.
 */
using System.Numerics;
using SkiaSharp;
using SyvaTro.Graphics3D;
using SyvaTro.Graphics3D.Projection;
using SyvaTro.Graphics3D.Skia;
using Xunit;

namespace SyvaTro.Tests.Graphics3D
{
    public class ProjectionTests
    {
        // Behind the tee at head height, looking down the range (+X); 90° across 400 px.
        private static PerspectiveCamera DownTheLine() => new PerspectiveCamera(new Vector3(-10, 2, 0), Vector3.UnitX, Vector3.UnitY, 90);

        [Fact]
        public void PointsLandWhereTheCameraLooksAndRightIsPositiveZ()
        {
            var renderer = new Renderer(DownTheLine(), 400, 300);

            // A point at camera height straight ahead projects to the center of the 400 × 300
            // canvas, (200, 150).
            Assert.True(renderer.GetPixelPosition(new Vector3(10, 2, 0), out var center));
            Assert.Equal(new Vector2(200, 150), center, new Vector2Comparer(0.01f));

            // 20 m ahead and 20 m to the right is the right edge of a 90° view.
            renderer.GetPixelPosition(new Vector3(10, 2, 20), out var right);
            // Half the 90° view is 45°, and tan 45° = 1, so a sideways offset equal to the
            // distance ahead maps to half the width, 200 px right of center.
            Assert.Equal(new Vector2(400, 150), right, new Vector2Comparer(0.01f));

            renderer.GetPixelPosition(new Vector3(10, 12, 0), out var high);
            // Image Y grows downward, so a point 10 m higher lands above the center row.
            Assert.True(high.Y < 150);
        }

        [Fact]
        public void PointsBehindTheCameraAreClippedUnlessAsked()
        {
            var renderer = new Renderer(DownTheLine(), 400, 300);

            // x = -20 is 10 m behind the camera at x = -10.
            Assert.False(renderer.GetPixelPosition(new Vector3(-20, 2, 0), out _));
            Assert.True(renderer.GetPixelPosition(new Vector3(-20, 2, 0), out _, limitToCamera: false));
        }

        [Fact]
        public void DrawingOnAPlaneLandsWhereItsWorldPointProjects()
        {
            using var bitmap = new SKBitmap(400, 300);
            using var canvas = new SKCanvas(bitmap);
            canvas.Clear(SKColors.Black);
            var renderer = new SkiaRenderer(canvas, DownTheLine(), true);

            // On an upright plane 20 m ahead, facing the camera: a dot 3 m right and 2 m up.
            using (renderer.DrawOnPlane(new Vector3(20, 0, 0), Vector3.UnitZ, Vector3.UnitY))
            using (var paint = new SKPaint { Color = SKColors.White })
            {
                // In plane coordinates the first axis is +Z and the second is +Y, from origin (20,
                // 0, 0). So (3, 2) is world (20, 2, 3), the point sampled below.
                canvas.DrawCircle(3, 2, 0.5f, paint);
            }

            renderer.GetPixelPosition(new Vector3(20, 2, 3), out var dot);
            renderer.GetPixelPosition(new Vector3(20, 2, -3), out var mirrored);
            Assert.Equal(SKColors.White, bitmap.GetPixel((int)dot.X, (int)dot.Y));
            // The point mirrored to Z = -3 stays black, which shows the plane's first axis is not
            // flipped.
            Assert.Equal(SKColors.Black, bitmap.GetPixel((int)mirrored.X, (int)mirrored.Y));
        }

        [Fact]
        public void ALineRunningBehindTheCameraIsDrawnOnlyInFront()
        {
            using var bitmap = new SKBitmap(400, 300);
            using var canvas = new SKCanvas(bitmap);
            canvas.Clear(SKColors.Black);
            var renderer = new SkiaRenderer(canvas, DownTheLine(), true);

            // Along the ground from 30 m ahead to 30 m behind the camera, 1 m to the right.
            using (var paint = new SKPaint { Color = SKColors.White, IsStroke = true, StrokeWidth = 3 })
            {
                // The camera is at x = -10, so x = 20 is 30 m ahead of it and x = -40 is 30 m
                // behind.
                renderer.Draw(new PolyLine(new Vector3(20, 0, 1), new Vector3(-40, 0, 1)), paint);
            }

            renderer.GetPixelPosition(new Vector3(20, 0, 1), out var far);
            Assert.Equal(SKColors.White, bitmap.GetPixel((int)far.X, (int)far.Y));
            // Unclipped, the end behind the camera would be drawn here, above the horizon.
            renderer.GetPixelPosition(new Vector3(-40, 0, 1), out var wrapped, limitToCamera: false);
            Assert.True(wrapped.Y < 150);
            // Clipping at the camera keeps that wrapped position unpainted.
            Assert.Equal(SKColors.Black, bitmap.GetPixel((int)wrapped.X, (int)wrapped.Y));
        }

        private class Vector2Comparer : System.Collections.Generic.IEqualityComparer<Vector2>
        {
            private readonly float _tolerance;
            public Vector2Comparer(float tolerance) => _tolerance = tolerance;
            public bool Equals(Vector2 a, Vector2 b) => Vector2.Distance(a, b) <= _tolerance;
            /// <summary>
            /// Vectors within tolerance of each other must hash alike, so a constant hash is the
            /// only consistent choice.
            /// </summary>
            public int GetHashCode(Vector2 v) => 0;
        }
    }
}
