using System.Collections.Generic;

namespace SyvaTro.AppCore.Extensions.DispersionEllipses.EventArgs
{
	/// <summary>
	/// A tap at (X, Y) in pixels, with the groups whose ellipse it hit; none for a tap beside them.
	/// </summary>
	public class PressedDispersionEllipsesEventArgs : System.EventArgs
	{
		public IReadOnlyList<QuavitoDispersionEllipseHelper> PressedHelpers { get; }
		public float X { get; }
		public float Y { get; }

		public PressedDispersionEllipsesEventArgs(IReadOnlyList<QuavitoDispersionEllipseHelper> pressedHelpers, float x, float y)
		{
			PressedHelpers = pressedHelpers;
			X = x;
			Y = y;
		}
	}
}
