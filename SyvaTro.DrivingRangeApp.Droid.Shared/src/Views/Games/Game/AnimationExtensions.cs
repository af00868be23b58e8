/*
 * Plays Xam.Animations descriptions on Android views as awaitable tasks. A single transform
 * animation runs through the view's property animator, with an interpolator built from its curve.
 * A sequence plays its children one after another through recursive awaits on the same view.
 */
using Android.Animation;
using Android.Views;
using Android.Views.Animations;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Java.Lang;
using Xam.Animations;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Games.Game
{
	public static class AnimationExtensions
	{
		/// <summary>
		/// Maps a curve to an interpolator over the input fraction t from 0 to 1. At t = 0.5,
		/// SqrEaseIn gives 0.25 and SqrEaseOut gives 0.75. Any other curve value throws, so
		/// AnimateAsync fails for a transform that uses it.
		/// </summary>
		internal static IInterpolator ToNative(this Curve curve)
		{
			switch (curve)
			{
				case Curve.SqrEaseIn:
					return new RelayInterpolator(t => t * t);
				case Curve.SqrEaseOut:
					return new RelayInterpolator(t => t * (2 - t));
				default: 
					throw new InvalidOperationException();
			}
		}

		public static async Task AnimateAsync(this View view, IAnimation animation)
		{
			// Animation types other than the two handled below match no case, and the task
			// completes at once without touching the view.
			switch (animation)
			{
				case TransformAnimation transformAnimation:
					var taskCompletionSource = new TaskCompletionSource<bool>();
					// The view jumps to the From state before the animator starts.
					view.Alpha = transformAnimation.From.Opacity;
					view.Rotation = transformAnimation.From.Rotation;
					view.ScaleX = transformAnimation.From.ScaleX;
					view.ScaleY = transformAnimation.From.ScaleY;
					// Translations are fractions of the view's current size. TranslateX 0.5 on a
					// 200 px wide view gives 100 px, and a view with width 0 gets no horizontal
					// translation.
					view.TranslationX = transformAnimation.From.TranslateX * view.Width;
					view.TranslationY = transformAnimation.From.TranslateY * view.Height;
					view.Animate()
									.SetInterpolator(transformAnimation.Curve.ToNative())
									.WithEndAction(new Runnable(() => taskCompletionSource.SetResult(true)))
									.SetStartDelay((long) animation.Delay.TotalMilliseconds)
									.SetDuration((long) animation.Duration.TotalMilliseconds)
									.TranslationX(transformAnimation.To.TranslateX * view.Width)
									.TranslationY(transformAnimation.To.TranslateY * view.Height)
									.ScaleX(transformAnimation.To.ScaleX)
									.ScaleY(transformAnimation.To.ScaleY)
									.Alpha(transformAnimation.To.Opacity)
									.Rotation(transformAnimation.To.Rotation)
									.Start();
					// Completes when the end action sets the result, which follows the start delay
					// plus the duration.
					await taskCompletionSource.Task;
					break;
				case SequenceAnimation sequenceAnimation:
					// Each child starts only after the previous one has finished, so the delays
					// add up along the sequence.
					foreach (var animationToExecute in ((List<IAnimation>) sequenceAnimation))
					{
						await view.AnimateAsync(animationToExecute);
					}
					break;
			}
		}
	}
}
