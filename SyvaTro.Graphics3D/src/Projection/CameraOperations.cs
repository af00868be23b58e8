using System.Numerics;

namespace SyvaTro.Graphics3D.Projection
{
	public static class CameraOperations
	{
		/// <summary>
		/// Turns the up direction about the look direction by the given degrees, right-hand rule,
		/// so a positive roll tilts the picture counter-clockwise.
		/// </summary>
		public static void Roll(Camera camera, float degrees)
		{
			if (degrees == 0 || camera.LookDirection == Vector3.Zero)
				return;

			var rotation = Quaternion.CreateFromAxisAngle(Vector3.Normalize(camera.LookDirection), MathF.DegreesToRadians(degrees));
			camera.UpDirection = Vector3.Transform(camera.UpDirection, rotation);
		}
	}
}
