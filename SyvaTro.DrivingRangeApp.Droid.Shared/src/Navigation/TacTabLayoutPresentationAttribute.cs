/*
 * Tab layout attribute that adds a drawable id for the tab icon, defaulting to -1, plus a test
 * identifier and a title callback.
 */
using System;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Navigation
{
	public class TacTabLayoutPresentationAttribute : MvxTabLayoutPresentationAttribute
	{
        public int IconDrawable { get; set;} = -1;
        public string TestIdentifier { get; set; }
        public Func<string> UpdateTitle { get; set; }
	}
}
