/*
 * Base for MvvmCross dialog fragments that host child fragments as tabs. OnCreateDialog builds a
 * themed BaseDialog whose back presses go to child fragments first and otherwise pop to root.
 * After the first child attaches, pause, resume and visibility changes are passed on to every
 * child that implements INeedParentViewStates. The view model's language event is routed to
 * OnLanguageDidChange with errors logged, and the view model is disposed and cleared when the
 * fragment is destroyed or disposed.
 */
namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases
{
    using System;

    using AndroidX.Fragment.App;

    using global::Android.Content;
    using global::Android.OS;
    using global::Android.Runtime;
    using global::Android.Views;

    using Microsoft.Extensions.Logging;

    using MvvmCross;
    using MvvmCross.Navigation;

    using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
    using SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews;
    using SyvaTro.DrivingRangeApp.Navigation;
    using SyvaTro.DrivingRangeApp.ViewModels.Bases;

    using Dialog = global::Android.App.Dialog;

    public abstract class BaseTabDialogFragment<TViewModel> : MvvmCross.Platforms.Android.Views.Fragments.MvxDialogFragment<TViewModel>
        where TViewModel : BaseViewModel
    {
        /// <summary>
        /// Set when the first child attaches and never reset in this class; until then the
        /// lifecycle forwarding loops are skipped.
        /// </summary>
        private bool _hasChildren;

        protected BaseTabDialogFragment()
        {

        }

        protected BaseTabDialogFragment(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Without a view model at this point, OnLanguageDidChange is never called for this
            // fragment.
            if (this.ViewModel != null)
            {
                this.ViewModel.LanguageWillChange += this.LanguageWillChange;
            }
        }

        private void LanguageWillChange(object sender, EventArgs args)
        {
            // Errors from the subclass hook are logged and do not travel back into the view model
            // that raised the event.
            try
            {
                this.OnLanguageDidChange();
            }
            catch (Exception ex)
            {
                var logger = Mvx.IoCProvider.Resolve<ILogger<BaseTabDialogFragment<TViewModel>>>();
                logger.LogError(ex, "Exception in LanguageDidChange");
            }
        }

        protected virtual void OnLanguageDidChange()
        {
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            // SetStyle runs first so that this.Theme, read on the next line, already holds
            // GamesHost_Dialog.
            this.SetStyle(DialogFragment.StyleNoTitle, Resource.Style.GamesHost_Dialog);
            var dialog = new BaseDialog(this.Activity, this.Theme);
            dialog.BackPressed += this.OnDialogBackPressed;
            dialog.Window.SetSoftInputMode(SoftInput.AdjustResize);
            return dialog;
        }

        protected virtual void OnDialogBackPressed(object sender, EventArgs e)
        {
            // A child fragment that handles the press stops it here; otherwise navigation pops to
            // root and tries to close the last modal.
            if (this.ChildFragmentManager.RunOnBackPressedRecursively(true))
            {
                return;
            }

            var navigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
            navigationService.ChangePresentation(new MvxPopToRootPresentationHint { Animated = true, TryCloseLastModal = true });
        }

        public override void OnAttachFragment(Fragment childFragment)
        {
            base.OnAttachFragment(childFragment);
            _hasChildren = true;
            if (childFragment is INeedParentViewStates child)
            {
                // A newly attached child is told it is attached and that its parent is visible.
                child.OnAttach();
                child.ParentVisibility = true;
            }
        }

        public override void OnPause()
        {
            base.OnPause();

            if (_hasChildren)
            {
                // Only children present at pause time are told; each must implement
                // INeedParentViewStates to be reached.
                foreach (var fragment in this.ChildFragmentManager.Fragments)
                {
                    if (fragment is INeedParentViewStates child)
                    {
                        child.OnParentPause();
                    }
                }
            }
        }

        public override void OnResume()
        {
            base.OnResume();

            if (_hasChildren)
            {
                foreach (var fragment in this.ChildFragmentManager.Fragments)
                {
                    if (fragment is INeedParentViewStates child)
                    {
                        child.OnParentResume();
                    }
                }
            }
        }

        public override bool UserVisibleHint
        {
            get => base.UserVisibleHint;
            set
            {
                // The new value is set on this fragment first, then the same value goes to each
                // child that implements INeedParentViewStates.
                base.UserVisibleHint = value;
                if (_hasChildren)
                {
                    foreach (var fragment in this.ChildFragmentManager.Fragments)
                    {
                        if (fragment is INeedParentViewStates child)
                        {
                            child.ParentVisibility = value;
                        }
                    }
                }
            }
        }

        public override void OnDestroyView()
        {
            // Removes the handler added in OnCreateDialog.
            if (this.Dialog is BaseDialog dialog)
            {
                dialog.BackPressed -= this.OnDialogBackPressed;
            }

            base.OnDestroyView();
        }

        public override void OnDestroy()
        {
            if (this.ViewModel != null)
            {
                this.ViewModel.LanguageWillChange -= this.LanguageWillChange;
            }

            this.ViewModel?.Dispose();
            // After this, ViewModel is default, so a later Dispose skips its view model steps.
            this.ViewModel = default;
            base.OnDestroy();
        }

        protected override void Dispose(bool disposing)
        {
            // Always unregister events, ideally we would unregister them in OnDestroy,
            // but they are used for cancelling operations and need to live longer.
            if (disposing && this.ViewModel != null)
            {
                this.ViewModel.LanguageWillChange -= this.LanguageWillChange;
            }

            base.Dispose(disposing);

            if (!disposing)
            {
                return;
            }

            // Reached only when disposing is true and OnDestroy has not already cleared the view
            // model.
            this.ViewModel?.Dispose();
            this.ViewModel = default;
        }
    }
}
