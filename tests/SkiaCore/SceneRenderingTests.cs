/*
 * Renders a SkiaScene3dRenderer into in-memory bitmaps and reads pixels back, using a separate
 * Renderer with the same camera and canvas size to find where world points land. The tests check
 * that a trajectory paints only along its flight, that a scene without a camera clears the canvas,
 * and that a touch on a rotated and scaled canvas maps back to the scene pixel.
 */
using System;
using System.Linq;
using System.Numerics;
using SkiaSharp;
using SyvaTro.Api.Measures;
using SyvaTro.Graphics3D;
using SyvaTro.Graphics3D.Projection;
using SyvaTro.SkiaCore.Skia3dRenderings;
using SyvaTro.SkiaCore.Skia3dRenderings.Trajectories;
using Xunit;

namespace SyvaTro.Tests.SkiaCore
{
    public class SceneRenderingTests
    {
        /// <summary>
        /// The camera stands 20 m behind the origin and 3 m up, looks down +X tilted slightly
        /// upward, and has +Y as up.
        /// </summary>
        private static PerspectiveCamera BehindTheTee() => new PerspectiveCamera(new Vector3(-20, 3, 0), new Vector3(1, 0.1f, 0), Vector3.UnitY, 60);

        /// <summary>
        /// A 100 m shot straight down the range with a 20 m apex, sampled every 0.1 s over 5 s.
        /// </summary>
        private static BallPosition[] StraightShot() => Enumerable.Range(0, 51).Select(i =>
        {
            // Worked values: i=0 gives x=0, y=0; i=25 gives x=50, y=20*(1-0)=20 (the apex); i=50
            // gives x=100, y=0.
            var x = i * 2.0;
            return new BallPosition(i * 0.1, new Vector3D<SyvaTro.Api.Measures.Units.Length, SyvaTro.Api.Measures.Units.Meters>(x, 20 * (1 - Math.Pow((x - 50) / 50, 2)), 0), null);
        }).ToArray();

        [Fact]
        public void ATrajectoryColoursTheBitmapAlongTheFlightOnly()
        {
            var scene = new SkiaScene3dRenderer { Camera = BehindTheTee(), CanvasSize = new SKSize(400, 300) };
            // A 1-pixel line keeps a point 15 m to the side of the apex clear of paint.
            var trajectories = new TrajectoryRenderer { DebugEnabled = false, TrajectoryWidth = 1 };
            scene.AddChildRendering(trajectories);
            trajectories.AddTrajectory(Guid.NewGuid(), new[] { new BallPositions(StraightShot()) { Kind = "Flight" } });

            using var bitmap = new SKBitmap(400, 300);
            using (var canvas = new SKCanvas(bitmap))
            {
                canvas.Clear(SKColors.Black);
                scene.Render(canvas, 0, SKPoint.Empty, 1);
            }

            // This Renderer has the same camera and size as the scene, so its projections match
            // the scene's pixels.
            var renderer = new Renderer(scene.Camera, 400, 300);
            renderer.GetPixelPosition(new Vector3(50, 20, 0), out var apex);
            renderer.GetPixelPosition(new Vector3(50, 20, 15), out var besideApex);
            Assert.NotEqual(SKColors.Black, bitmap.GetPixel((int)apex.X, (int)apex.Y));
            Assert.Equal(SKColors.Black, bitmap.GetPixel((int)besideApex.X, (int)besideApex.Y));
            // A corner far from the flight stays at the clear colour.
            Assert.Equal(SKColors.Black, bitmap.GetPixel(5, 5));
        }

        [Fact]
        public void ASceneWithoutACameraClearsTheCanvas()
        {
            using var bitmap = new SKBitmap(40, 30);
            using var canvas = new SKCanvas(bitmap);
            canvas.Clear(SKColors.Black);

            // Without a camera, the canvas is cleared to transparent, replacing the black.
            new SkiaScene3dRenderer().Render(canvas, 0, SKPoint.Empty, 1);

            Assert.Equal(SKColor.Empty, bitmap.GetPixel(5, 5));
        }

        [Fact]
        public void ATouchOnATurnedAndZoomedCanvasMapsBackToTheScenePixel()
        {
            var scene = new TouchProbeScene { Camera = BehindTheTee(), CanvasSize = new SKSize(400, 300) };
            using var bitmap = new SKBitmap(700, 900);
            using var canvas = new SKCanvas(bitmap);
            // Scale 2 gives 800x600, rotating 90° maps it to x -600..0, y 0..800, and the
            // translate moves that to x 50..650, y 50..850, inside the 700x900 bitmap.
            canvas.Translate(650, 50);
            canvas.RotateDegrees(90);
            canvas.Scale(2);
            scene.Render(canvas, 0, SKPoint.Empty, 1);

            new Renderer(scene.Camera, 400, 300).GetPixelPosition(new Vector3(50, 20, 5), out var scenePixel);
            // This is where the scene pixel ends up on the device after the canvas transform.
            var touch = canvas.TotalMatrix.MapPoint(scenePixel.X, scenePixel.Y);

            // The adjusted touch point is expected to undo the canvas transform in effect during
            // Render, to two decimals.
            var mappedBack = scene.AdjustedTouchPoint(touch.X, touch.Y);
            Assert.Equal(scenePixel.X, mappedBack.X, 2);
            Assert.Equal(scenePixel.Y, mappedBack.Y, 2);
        }

        /// <summary>
        /// This subclass only exposes the protected GetAdjustedTouchPoint to the test.
        /// </summary>
        private class TouchProbeScene : SkiaScene3dRenderer
        {
            public SKPoint AdjustedTouchPoint(float x, float y) => GetAdjustedTouchPoint(x, y);
        }
    }
}
