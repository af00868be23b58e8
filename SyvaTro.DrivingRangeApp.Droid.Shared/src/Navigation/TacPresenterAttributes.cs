/*
 * Extends MvvmCross presentation with a dialog-fragment attribute that records which view model
 * started a fragment stack or hosts the dialog. It also adds a hint that carries a fragment
 * manager and the stack-starting view model type for popping that stack.
 */
using System;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Navigation
{
    public class MvxAdvancedFragmentPresentationAttribute : MvxDialogFragmentPresentationAttribute
    {
        public Type PushOnStackStartedByViewModel { get; set; }
        public Type DialogFragmentHostViewModelType { get; set; }
    }

    public class MvxPopStackPresentationHint : MvxPresentationHint
    {
        public global::AndroidX.Fragment.App.FragmentManager FragmentManager { get; set; }
        public Type StackStartedByViewModel { get; set; }

        /// <summary>
        /// The cast to MvxBundle picks the bundle overload of the base constructor, which is given
        /// null.
        /// </summary>
        public MvxPopStackPresentationHint() : base((MvxBundle)null) { }
    }
}
