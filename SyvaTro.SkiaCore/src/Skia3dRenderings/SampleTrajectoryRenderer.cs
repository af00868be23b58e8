/*
 * Draws a simulated ball trajectory for a fixed tee position, direction and shot type as a child
 * rendering. Each Draw asks TrajectorySimulator for a measurement and wraps its trajectory in a
 * new TrajectoryRendering. It draws the shadow before the trajectory so the trajectory band sits
 * on top.
 */
using System;
using SkiaSharp;
using SyvaTro.Graphics3D.Skia;
using SyvaTro.SkiaCore.Helper;
using SyvaTro.SkiaCore.Interfaces;
using SyvaTro.SkiaCore.Trajectories;

namespace SyvaTro.SkiaCore.Skia3dRenderings
{
    public class SampleTrajectoryRenderer : IChildRendering
    {
        public bool DebugEnabled { get; set; } = true;
        
        /// <summary>
        /// Three components, x, y and z; they are cast to float for the debug marker and passed
        /// unchanged to the simulator as the start point.
        /// </summary>
        public double[] TeePosition { get; set; } = new[] { 10.0,0,2 };
        public double[] Direction { get; set; } = new[] { 200, 0, -10.0 };
        public ShotType ShotType { get; set; } = ShotType.Short;

        private readonly TrajectorySimulator _simulator = new TrajectorySimulator();

        public int ZIndex { get; set; }
        public event EventHandler<bool> RequestUpdate;
        public bool Hidden { get; set; }
        public bool NeedsUpdate { get; private set; }
        public float AngleInRadians { get; set; }
        public SKPoint Center { get; set; }
        public float Scale { get; set; }

        public void Draw(SkiaRenderer skiaRenderer)
        {
            if(DebugEnabled) skiaRenderer.DrawVectorAtPoint(new System.Numerics.Vector3((float) TeePosition[0], (float) TeePosition[1], (float) TeePosition[2]), 0);
            
            // Recomputed on every Draw; nothing is cached between frames.
            var measurement = _simulator.GetSimulatedMeasurementWithBallTrajectory(TeePosition, Direction, ShotType);
            var tr = new TrajectoryRendering(measurement.BallTrajectory, widthCorrectionFactor: 0.1);
            
            tr.DrawShadow(skiaRenderer);
            tr.DrawTrajectory(skiaRenderer, false);
        }

        public virtual void Dispose()
        {
        }
    }
}
