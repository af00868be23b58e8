/*
 * Base for full-screen MvvmCross dialog fragments that stay immersive. OnCreateDialog builds a
 * BaseDialog so back presses reach OnDialogBackPressed, which offers them to child fragments
 * before popping to root. ShowImmersive copies the default immersive flags to the dialog's decor
 * view; it runs after Show, on OnStart and whenever the activity's system UI visibility changes,
 * and the flags seen on its first run are restored on dismiss. The view model's language and
 * demo-mode events are routed to virtual hooks, and the view model is disposed and cleared on
 * destroy.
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
    using SyvaTro.DrivingRangeApp.Navigation;
    using SyvaTro.DrivingRangeApp.ViewModels.Bases;

    using Dialog = global::Android.App.Dialog;

    public abstract class BaseFullScreenDialogFragment<TViewModel> : MvvmCross.Platforms.Android.Views.Fragments.MvxDialogFragment<TViewModel>
        where TViewModel : BaseViewModel
    {
        /// <summary>
        /// Decor view flags from the first ShowImmersive run that finds a decor view; later runs
        /// keep this value, so dismissal restores the original flags.
        /// </summary>
        private StatusBarVisibility? _previousFlags;

        protected BaseFullScreenDialogFragment()
        {
        }

        protected BaseFullScreenDialogFragment(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var dialog = new BaseDialog(Activity, Resource.Style.GamesHost_Dialog);
            dialog.BackPressed += this.OnDialogBackPressed;
            dialog.Window.SetSoftInputMode(SoftInput.AdjustResize);
            // Kept until ShowImmersive has applied the immersive flags.
            dialog.Window.AddFlags(WindowManagerFlags.NotFocusable);
            return dialog;
        }

        public override void Show(FragmentManager manager, string tag)
        {
            base.Show(manager, tag);

            this.ShowImmersive(manager);
        }

        public override int Show(FragmentTransaction transaction, string tag)
        {
            var result = base.Show(transaction, tag);

            this.ShowImmersive(FragmentManager);

            return result;
        }

        public override void OnDismiss(IDialogInterface dialog)
        {
            if (this.Dialog?.Window?.DecorView != null && _previousFlags != null)
            {
                // Restore previous flags
                this.Dialog.Window.DecorView.SystemUiVisibility = _previousFlags.Value;
            }

            base.OnDismiss(dialog);
        }

        private void ShowImmersive(FragmentManager manager = null)
        {
            // Called without a manager from OnStart and the visibility callback, where no
            // transaction needs flushing.
            if (manager != null)
            {
                manager.ExecutePendingTransactions();
            }

            // Nothing is changed until the dialog and its window exist.
            if (this.Dialog?.Window?.DecorView != null)
            {
                if (_previousFlags == null)
                {
#pragma warning disable 618
                    _previousFlags = this.Dialog.Window.DecorView.SystemUiVisibility;
#pragma warning restore 618
                }

                // Copy flags from main activity
                var systemUiVisibility = ViewExtensions.DefaultImmersiveVisibilityFlags;
                this.Dialog.Window.DecorView.SystemUiVisibility = systemUiVisibility;

                // Unset the window as not focusable, so the navigation bar doesn't show
                this.Dialog.Window.ClearFlags(WindowManagerFlags.NotFocusable);
            }
        }

        public override void OnStart()
        {
            base.OnStart();
            this.ShowImmersive();
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // Re-applies immersive mode each time the activity's system UI visibility changes;
            // removed again in OnDestroyView.
            this.Activity.Window.DecorView.SystemUiVisibilityChange += this.DecorView_SystemUiVisibilityChange;
        }

        private void DecorView_SystemUiVisibilityChange(object sender, View.SystemUiVisibilityChangeEventArgs e)
            => this.ShowImmersive();

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Title bar removed and GamesHost_Dialog theme set while the fragment is created,
            // before OnCreateDialog runs.
            this.SetStyle(DialogFragment.StyleNoTitle, Resource.Style.GamesHost_Dialog);

            // Without a view model at this point, the two hooks never get called for this
            // fragment.
            if (this.ViewModel != null)
            {
                this.ViewModel.LanguageWillChange += this.LanguageWillChange;
                this.ViewModel.DemoModeActivationChange += this.DemoModeActivationChange;
            }
        }

        private void LanguageWillChange(object sender, EventArgs args)
        {
            // Errors from subclass hooks are logged here and do not travel back into the view
            // model that raised the event.
            try
            {
                this.OnLanguageDidChange();
            }
            catch (Exception ex)
            {
                var logger = Mvx.IoCProvider.Resolve<ILogger<BaseFullScreenDialogFragment<TViewModel>>>();
                logger.LogError(ex, "Exception in LanguageDidChange");
            }
        }

        private void DemoModeActivationChange(object sender, bool enabled)
        {
            try
            {
                this.OnDemoModeActivationChange(enabled);
            }
            catch (Exception ex)
            {
                var logger = Mvx.IoCProvider.Resolve<ILogger<BaseFullScreenDialogFragment<TViewModel>>>();
                logger.LogError(ex, "Exception in DemoModeActivationChange");
            }
        }

        protected virtual void OnLanguageDidChange()
        {
        }

        protected virtual void OnDemoModeActivationChange(bool enabled)
        {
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

        public override void OnDestroyView()
        {
            if (this.Dialog != null)
            {
                if (this.Dialog is BaseDialog dialog)
                {
                    dialog.BackPressed -= this.OnDialogBackPressed;
                }
            }

            // Pairs with the subscription in OnActivityCreated.
            this.Activity.Window.DecorView.SystemUiVisibilityChange -= this.DecorView_SystemUiVisibilityChange;
            base.OnDestroyView();
        }

        public override void OnDestroy()
        {
            if (this.ViewModel != null)
            {
                this.ViewModel.LanguageWillChange -= this.LanguageWillChange;
                this.ViewModel.DemoModeActivationChange -= this.DemoModeActivationChange;
            }

            this.ViewModel?.Dispose();
            // After this, ViewModel is default, so a later Dispose finds no view model and skips
            // its view model steps.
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
                this.ViewModel.DemoModeActivationChange -= this.DemoModeActivationChange;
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
