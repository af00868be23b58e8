using System.Numerics;

namespace SyvaTro.Graphics3D
{
	/// <summary>
	/// A camera placed at Position, looking along LookDirection with UpDirection as screen up, in a
	/// right-handed world. The look direction need not be normalised.
	/// </summary>
	public abstract class Camera
	{
		public Vector3 Position { get; set; }
		public Vector3 LookDirection { get; set; } = -Vector3.UnitZ;
		public Vector3 UpDirection { get; set; } = Vector3.UnitY;
		public float NearPlaneDistance { get; set; } = 0.125f;
		public float FarPlaneDistance { get; set; } = float.PositiveInfinity;

		public Matrix4x4 GetViewMatrix() => Matrix4x4.CreateLookAt(Position, Position + LookDirection, UpDirection);

		public abstract Matrix4x4 GetProjectionMatrix(float aspect);
	}
}
