/*
 * Turns the Android speech-engine init callback into a .NET event, raised only on success, so
 * subscribers never learn of a failed initialization.
 */
using System;
using Android.Runtime;
using Android.Speech.Tts;
using Java.Lang;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Services
{
	public class TextToSpeechOnInitListener : Java.Lang.Object, TextToSpeech.IOnInitListener
	{
		#region Events

		public event EventHandler OnInitSuccess;

		#endregion

		#region Methods

		public void OnInit([GeneratedEnum] OperationResult status)
		{
			if (status == OperationResult.Success)
			{
				OnInitSuccess?.Invoke(this, EventArgs.Empty);
			}
		}

		#endregion
	}
}
