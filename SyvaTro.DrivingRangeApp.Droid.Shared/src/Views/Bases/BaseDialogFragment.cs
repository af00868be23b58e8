/*
 * Base for MvvmCross dialog fragments that should keep the activity's immersive look. The dialog
 * window is created non-focusable; after each Show the pending transaction is run so the Dialog
 * exists, the default immersive visibility flags are copied to its decor view, and only then is
 * the window made focusable again.
 */
namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases
{
    using System;

    using AndroidX.Fragment.App;

    using global::Android.OS;
    using global::Android.Views;

    using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
    using SyvaTro.DrivingRangeApp.ViewModels.Bases;

    using Dialog = global::Android.App.Dialog;

    public abstract class BaseDialogFragment<TViewModel> : MvvmCross.Platforms.Android.Views.Fragments.MvxDialogFragment<TViewModel>
        where TViewModel : BaseViewModel
    {
        protected BaseDialogFragment()
        {

        }

        protected BaseDialogFragment(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var dialog = base.OnCreateDialog(savedInstanceState);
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

            // The transaction overload gets no manager, so the fragment's own FragmentManager is
            // used.
            this.ShowImmersive(FragmentManager);

            return result;
        }

        private void ShowImmersive(FragmentManager manager)
        {
            // Running pending transactions makes the dialog exist before this.Dialog is used
            // below.
            manager.ExecutePendingTransactions();

            // Copy flags from main activity
            var systemUiVisibility = ViewExtensions.DefaultImmersiveVisibilityFlags;

#pragma warning disable 618
            this.Dialog.Window.DecorView.SystemUiVisibility = systemUiVisibility;
#pragma warning restore 618

            // Unset the window as not focusable, so the navigation bar doesn't show
            this.Dialog.Window.ClearFlags(WindowManagerFlags.NotFocusable);
        }
    }
}
