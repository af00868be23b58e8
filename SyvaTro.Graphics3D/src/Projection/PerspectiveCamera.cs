using System;
using System.Numerics;

namespace SyvaTro.Graphics3D.Projection
{
	public class PerspectiveCamera : Camera
	{
		/// <summary>
		/// Near planes at or below zero are moved to this distance, as a perspective projection
		/// needs a positive one.
		/// </summary>
		private const float MinimumNearPlaneDistance = 0.01f;

		/// <summary>
		/// Horizontal field of view in degrees.
		/// </summary>
		public float FieldOfView { get; set; } = 45;

		public LensDistortion Distortion { get; set; } = new LensDistortion();

		public PerspectiveCamera()
		{
		}

		public PerspectiveCamera(Vector3 position, Vector3 lookDirection, Vector3 upDirection, float fieldOfView)
		{
			Position = position;
			LookDirection = lookDirection;
			UpDirection = upDirection;
			FieldOfView = fieldOfView;
		}

		public override Matrix4x4 GetProjectionMatrix(float aspect)
		{
			var verticalFieldOfView = MathF.DegreesToRadians(MathF.HorizontalToVerticalFieldOfView(FieldOfView, aspect, 1));
			var near = Math.Max(NearPlaneDistance, MinimumNearPlaneDistance);
			var far = FarPlaneDistance > near ? FarPlaneDistance : float.PositiveInfinity;
			return Matrix4x4.CreatePerspectiveFieldOfView(verticalFieldOfView, aspect, near, far);
		}
	}
}
