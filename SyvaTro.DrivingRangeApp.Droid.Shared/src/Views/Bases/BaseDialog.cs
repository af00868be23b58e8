namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases
{
    using global::Android.Content;
    using global::Android.Runtime;

    using System;

    using Dialog = global::Android.App.Dialog;

    /// <summary>
    /// This class is used by the full screen and tab dialog fragments when creating their dialog
    /// to override the back button event. We override it to handle OnBackPressed.
    /// </summary>
    public class BaseDialog : Dialog
    {
        public event EventHandler BackPressed;

        protected BaseDialog(Context context, bool cancelable, EventHandler cancelHandler) : base(context, cancelable, cancelHandler)
        {
        }

        protected BaseDialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public BaseDialog(Context context) : base(context)
        {
        }

        protected BaseDialog(Context context, bool cancelable, IDialogInterfaceOnCancelListener cancelListener) : base(context, cancelable, cancelListener)
        {
        }

        public BaseDialog(Context context, int themeResId) : base(context, themeResId)
        {
        }

        public override void OnBackPressed()
        {
            // Back no longer cancels the dialog by itself; what happens is left to the BackPressed
            // subscribers, and with none back does nothing.
            BackPressed?.Invoke(this, EventArgs.Empty);
        }

        public override void Dismiss()
        {
            try
            {
                // Dismissing a dialog whose window is already detached throws
                // IllegalArgumentException, which is swallowed so teardown can go on.
                base.Dismiss();
            }
            catch (Java.Lang.IllegalArgumentException)
            {
                // No-op
            }
        }
    }
}
