/*
 * Easing curves that map a progress value p, normally between 0 and 1, to an eased progress. Each
 * method is a standalone pure function with no shared state. Most curves return 0 at p = 0 and 1
 * at p = 1. The in/out variants join an ease-in half and an ease-out half at p = 0.5. The bounce
 * variants are all built on BounceEaseOut.
 */
using System;

namespace SyvaTro.SkiaCore.Helper
{
	public static class AHEasing
	{
		public static float LinearInterpolation(float p)
		{
			return p;
		}

		public static float QuadraticEaseIn(float p)
		{
			return p * p;
		}

		public static float QuadraticEaseOut(float p)
		{
			// Equals 1 - (1 - p)^2; for p = 0.5 it gives -(0.5 * -1.5) = 0.75.
			return -(p * (p - 2));
		}

		public static float QuadraticEaseInOut(float p)
		{
			if (p < 0.5)
			{
				return 2 * p * p;
			}
			else
			{
				// The second half mirrors the first: at p = 0.5 both branches give 0.5, and p = 1
				// gives -2 + 4 - 1 = 1.
				return (-2 * p * p) + (4 * p) - 1;
			}
		}

		public static float CubicEaseIn(float p)
		{
			return p * p * p;
		}

		public static float CubicEaseOut(float p)
		{
			// Shifting to f = p - 1 makes the curve (p - 1)^3 + 1, which reaches 1 at p = 1 with
			// zero slope.
			var f = p - 1;
			return f * f * f + 1;
		}

		public static float CubicEaseInOut(float p)
		{
			if (p < 0.5)
			{
				return 4 * p * p * p;
			}
			else
			{
				// f runs from -1 to 0 over the second half, so 0.5 * f^3 + 1 climbs from 0.5 to 1.
				var f = ((2 * p) - 2);
				return (float)(0.5 * f * f * f + 1);
			}
		}

		public static float QuarticEaseIn(float p)
		{
			return p * p * p * p;
		}

		public static float QuarticEaseOut(float p)
		{
			var f = (p - 1);
			// f^3 * (1 - p) is -f^4, so this is 1 - (p - 1)^4; p = 0.5 gives 1 - 0.0625 = 0.9375.
			return f * f * f * (1 - p) + 1;
		}

		public static float QuarticEaseInOut(float p)
		{
			if (p < 0.5)
			{
				return 8 * p * p * p * p;
			}
			else
			{
				var f = (p - 1);
				return -8 * f * f * f * f + 1;
			}
		}

		public static float QuinticEaseIn(float p)
		{
			return p * p * p * p * p;
		}

		public static float QuinticEaseOut(float p)
		{
			var f = (p - 1);
			return f * f * f * f * f + 1;
		}

		public static float QuinticEaseInOut(float p)
		{
			if (p < 0.5)
			{
				return 16 * p * p * p * p * p;
			}
			else
			{
				var f = ((2 * p) - 2);
				return (float)(0.5 * f * f * f * f * f + 1);
			}
		}

		public static float SineEaseIn(float p)
		{
			return (float)Math.Sin((p - 1) * Math.PI / 2) + 1;
		}

		public static float SineEaseOut(float p)
		{
			return (float)Math.Sin(p * (Math.PI / 2));
		}

		public static float SineEaseInOut(float p)
		{
			return (float)(0.5 * (1 - Math.Cos(p * Math.PI)));
		}

		public static float CircularEaseIn(float p)
		{
			return (float)(1 - Math.Sqrt(1 - (p * p)));
		}

		public static float CircularEaseOut(float p)
		{
			return (float)(Math.Sqrt((2 - p) * p));
		}

		public static float CircularEaseInOut(float p)
		{
			if (p < 0.5)
			{
				return (float)(0.5 * (1 - Math.Sqrt(1 - 4 * (p * p))));
			}
			else
			{
				return (float)(0.5 * (Math.Sqrt(-((2 * p) - 3) * ((2 * p) - 1)) + 1));
			}
		}

		public static float ExponentialEaseIn(float p)
		{
			// The guard is needed because 2^(10 * (0 - 1)) is 2^-10, not 0; with it, p = 0 returns
			// exactly 0.
			return p == 0.0 ? p : (float)Math.Pow(2, 10 * (p - 1));
		}

		public static float ExponentialEaseOut(float p)
		{
			// Without the guard, p = 1 would give 1 - 2^-10; the guard returns exactly 1.
			return p == 1.0 ? p : (float)(1 - Math.Pow(2, -10 * p));
		}

		public static float ExponentialEaseInOut(float p)
		{
			// Pins both ends exactly, because the power terms only approach 0 and 1.
			if (p == 0.0 || p == 1.0) return p;
			if (p < 0.5)
			{
				return (float)(0.5 * Math.Pow(2, (20 * p) - 10));
			}
			else
			{
				return (float)(-0.5 * Math.Pow(2, (-20 * p) + 10) + 1);
			}
		}

		public static float ElasticEaseIn(float p)
		{
			// A sine of 13 quarter turns damped by 2^(10(p - 1)). The sine term is 1 at p = 1, so
			// the result ends at 1 and swings below 0 before that.
			return (float)(Math.Sin(13 * (Math.PI / 2) * p) * Math.Pow(2, 10 * (p - 1)));
		}

		public static float ElasticEaseOut(float p)
		{
			return (float)(Math.Sin(-13 * (Math.PI / 2) * (p + 1)) * Math.Pow(2, -10 * p) + 1);
		}

		public static float ElasticEaseInOut(float p)
		{
			if (p < 0.5)
			{
				return (float)(0.5 * Math.Sin(13 * (Math.PI / 2) * (2 * p)) * Math.Pow(2, 10 * ((2 * p) - 1)));
			}
			else
			{
				return (float)(0.5 * (Math.Sin(-13 * (Math.PI / 2) * ((2 * p - 1) + 1)) * Math.Pow(2, -10 * (2 * p - 1)) + 2));
			}
		}

		public static float BackEaseIn(float p)
		{
			// Subtracting p * sin(pi * p) pulls the curve below 0 early on: p = 0.5 gives 0.125 -
			// 0.5 = -0.375. It then returns to 1 at p = 1.
			return (float)(p * p * p - p * Math.Sin(p * Math.PI));
		}

		public static float BackEaseOut(float p)
		{
			var f = (1 - p);
			return (float)(1 - (f * f * f - f * Math.Sin(f * Math.PI)));
		}

		public static float BackEaseInOut(float p)
		{
			if (p < 0.5)
			{
				var f = 2 * p;
				return (float)(0.5 * (f * f * f - f * Math.Sin(f * Math.PI)));
			}
			else
			{
				var f = (1 - (2 * p - 1));
				return (float)(0.5 * (1 - (f * f * f - f * Math.Sin(f * Math.PI))) + 0.5);
			}
		}

		public static float BounceEaseIn(float p)
		{
			// Mirrors BounceEaseOut in both time and value, so the bounces happen at the start.
			return 1 - BounceEaseOut(1 - p);
		}

		public static float BounceEaseOut(float p)
		{
			// Four parabolic arcs split at 4/11, 8/11 and 9/10. The first arc rises to exactly 1
			// at p = 4/11 (121 * 16/121 / 16). Each later arc dips and comes back to 1, e.g. the
			// second gives 4.8 - 7.2 + 3.4 = 1 at p = 8/11.
			if (p < 4 / 11.0)
			{
				return (float)(121 * p * p / 16.0);
			}
			else if (p < 8 / 11.0)
			{
				return (float)((363 / 40.0 * p * p) - (99 / 10.0 * p) + 17 / 5.0);
			}
			else if (p < 9 / 10.0)
			{
				return (float)((4356 / 361.0 * p * p) - (35442 / 1805.0 * p) + 16061 / 1805.0);
			}
			else
			{
				return (float)((54 / 5.0 * p * p) - (513 / 25.0 * p) + 268 / 25.0);
			}
		}

		public static float BounceEaseInOut(float p)
		{
			if (p < 0.5)
			{
				// Each half squeezes a full curve into half the time range and scales its output
				// by 0.5. The second half adds 0.5 so the two halves meet at 0.5.
				return (float)(0.5 * BounceEaseIn(p * 2));
			}
			else
			{
				return (float)(0.5 * BounceEaseOut(p * 2 - 1) + 0.5);
			}
		}
	}
}
