/*
 * View pager fragment info that copies the icon, the test identifier and the title callback from a
 * TacTabLayoutPresentationAttribute, so these values go with each tab's fragment info.
 */
using AndroidX.Fragment.App;
using Android.Views;
using System;
using MvvmCross.Base;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Platforms.Android.Views.ViewPager;
using MvvmCross.Presenters;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Navigation
{
    public class TacViewPagerFragmentInfo : MvxViewPagerFragmentInfo
    {
        public string TestIdentifier { get; set; }
        public int IconDrawable { get; set; }
        public Func<string> UpdateTitle { get; set; }
        public TacViewPagerFragmentInfo(string title, string tag, Type fragmentType, MvxViewPagerFragmentPresentationAttribute attribute, MvvmCross.ViewModels.MvxViewModelRequest request) : base(title, tag, fragmentType, request)
        {
            // With any other attribute type, or null, the extras keep their defaults: null
            // identifier and callback, and icon 0 rather than the attribute's -1. The attribute
            // itself is not passed to the base constructor.
            if(attribute is TacTabLayoutPresentationAttribute tabLayoutAttribute)
            {
                TestIdentifier = tabLayoutAttribute.TestIdentifier;
                IconDrawable = tabLayoutAttribute.IconDrawable;
                UpdateTitle = tabLayoutAttribute.UpdateTitle;
            }
        }
    }
}
