/*
 * Shows a custom alert dialog with a title, a message and one or two buttons, and reports which
 * button was tapped. OnCreate inflates the layout, removes a blank title, message or cancel view,
 * and hooks the button clicks. A tap goes through TapAndDismiss, which runs the caller's action,
 * raises Dismissed, closes the dialog and unhooks the handlers. Dismiss and Cancel are guarded by
 * CanDismiss and swallow the not-attached exception, so closing an alert whose activity or window
 * is already gone does nothing. Dispose also unhooks the handlers and releases the button
 * wrappers.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using SyvaTro.DrivingRangeApp.Resources;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views
{
    /// <summary>
    /// Gives the managed class a fixed Java class name for the Android runtime.
    /// </summary>
    [Register("syvatro.drivingrangeapp.droid.AlertView")]
    public sealed class AlertView : Dialog
    {
        private BigButton _okButton;
        private BigButton _cancelButton;

        private readonly string _title;
        private readonly string _message;
        /// <summary>
        /// Receives Yes or Cancel after a tap; when null, a tap only raises Dismissed and closes
        /// the dialog.
        /// </summary>
        private readonly Action<Models.UserInteractionResultType> _action;
        private readonly string _okText;
        private readonly string _cancelText;
        /// <summary>
        /// Lets Dispose run its cleanup once even when it is called repeatedly.
        /// </summary>
        private bool _isDisposed;

        public event EventHandler Dismissed;

        public AlertView(Context context, string title, string message, string okText = "OK", Action<Models.UserInteractionResultType> action = null, string cancelText = "Cancel")
            : base(context)
        {
            _title = title;
            _message = message;
            _action = action;
            _okText = okText;
            _cancelText = cancelText;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.AlertView);

            // Replaces the default dialog window background with the transparent color resource,
            // but only when a window exists.
            if (!Window.IsNull())
            {
                Window.SetBackgroundDrawableResource(Resource.Color.transparent);
            }

            var titleText = FindViewById<TextView>(Resource.Id.alertViewTitle);
            var messageText = FindViewById<TextView>(Resource.Id.alertViewMessage);
            _okButton = FindViewById<BigButton>(Resource.Id.alertViewYesButton);
            _okButton.SetTestIdentifier("ConfirmButton");
            _cancelButton = FindViewById<BigButton>(Resource.Id.alertViewCancelButton);
            _cancelButton.SetTestIdentifier("CancelButton");

            // The title is shown upper-cased; a null or whitespace title removes the title view
            // from its LinearLayout parent.
            SetText(titleText, _title?.ToUpper());
            SetText(messageText, _message);

            // A null or whitespace cancelText removes the cancel button, which leaves a single OK
            // button.
            SetCancelButton(_cancelButton, _cancelText);
            SetOkButton(_okButton, _okText);
        }

        private void SetOkButton(BigButton button, string okText)
        {
            if (button == null)
            {
                return;
            }

            button.Text = okText?.ToUpper();
            button.Click += Yes_Click;
        }

        private void SetCancelButton(BigButton button, string cancelText)
        {
            // Removal only happens when the parent is a LinearLayout; with any other parent, the
            // blank text is written to the button and its click is hooked as usual.
            if (string.IsNullOrWhiteSpace(cancelText) && button?.Parent is LinearLayout layout)
            {
                layout.RemoveView(button);
                return;
            }

            if (button == null)
            {
                return;
            }

            button.Text = cancelText?.ToUpper();
            button.BackgroundColor = SyvaTro.DrivingRangeApp.Constants.Colors.ButtonDarkGrey.ToAndroidColor();
            button.Click += Cancel_Click;
        }

        /// <summary>
        /// Follows the same rule as the cancel button: blank text removes the view from a
        /// LinearLayout parent instead of showing an empty label.
        /// </summary>
        private static void SetText(TextView textView, string text)
        {
            if (string.IsNullOrWhiteSpace(text) && textView?.Parent is LinearLayout layout)
            {
                layout.RemoveView(textView);
                return;
            }

            if (textView != null)
            {
                textView.Text = text;
            }
        }

        /// <summary>
        /// The caller's action sees the result before any Dismissed listener runs. The click
        /// handlers are removed last, so the buttons no longer call back into this dialog.
        /// </summary>
        public void TapAndDismiss(Models.UserInteractionResultType result)
        {
            _action?.Invoke(result);
            Dismissed?.Invoke(this, EventArgs.Empty);
            Dismiss();
            UnhookEvents();
        }

        public override void Dismiss()
        {
            // Skips base.Dismiss when the activity is dead, the dialog is not showing, or its
            // window is no longer attached.
            if (!CanDismiss())
            {
                return;
            }

            try
            {
                base.Dismiss();
            }
            catch (Java.Lang.IllegalArgumentException)
            {
                // Do nothing, android Dialog.Dismiss() doesn't care what the state is, it will blow up 
                // with a not attached exception
            }
        }

        public override void Cancel()
        {
            if (!CanDismiss())
            {
                return;
            }

            try
            {
                base.Cancel();
            }
            catch (Java.Lang.IllegalArgumentException)
            {
                // Do nothing, android Dialog.Dismiss() doesn't care what the state is, it will blow up 
                // with a not attached exception
            }
        }

        /// <summary>
        /// Returns true only when the context is present, the activity is not dead (when the
        /// context is an activity), the dialog is showing, and the window's decor view still has a
        /// parent; the first failed check returns false.
        /// </summary>
        private bool CanDismiss()
        {
            if (Context.IsNull())
            {
                return false;
            }

            if (Context is Activity activity && activity.IsActivityDead())
            {
                return false;
            }

            if (!IsShowing)
            {
                return false;
            }

            if (Window.IsNull())
            {
                return false;
            }

            if (Window.DecorView.IsNull())
            {
                return false;
            }

            if (Window.DecorView.Parent == null)
            {
                return false;
            }

            return true;
        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            TapAndDismiss(Models.UserInteractionResultType.Cancel);
        }

        private void Yes_Click(object sender, EventArgs e)
        {
            TapAndDismiss(Models.UserInteractionResultType.Yes);
        }

        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            // Handlers and button wrappers are released only on an explicit Dispose; a finalizer
            // pass only sets the flag and calls the base.
            if (disposing)
            {
                UnhookEvents();
                _okButton?.Dispose();
                _cancelButton?.Dispose();
            }

            _isDisposed = true;
            base.Dispose(disposing);
        }

        private void UnhookEvents()
        {
            if (_okButton != null)
            {
                _okButton.Click -= Yes_Click;
            }

            if (_cancelButton != null)
            {
                _cancelButton.Click -= Cancel_Click;
            }
        }
    }
}
