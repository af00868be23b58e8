/*
 * Shows confirm and alert dialogs on the current top activity's UI thread. Every shown dialog is
 * kept in a list so ClearAll can cancel it. A flag keeps a second confirm from opening while one
 * is shown, and the dismiss handlers clear it. The async methods wrap the callback versions with a
 * TaskCompletionSource that is completed from the dialog's answer.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using MvvmCross.Base;
using MvvmCross.Platforms.Android;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Services
{
    public class UserInteraction : IUserInteraction
    {
        /// <summary>
        /// Only Confirm checks and sets this flag; either dismiss handler resets it, including for
        /// alerts.
        /// </summary>
        private bool _isAlertDisplayed;
        /// <summary>
        /// Dialogs are added when shown and removed by the DismissEvent handler.
        /// </summary>
        private readonly List<AlertView> _alertDialogsOnScreen = new List<AlertView>();
        private readonly IMvxAndroidCurrentTopActivity _currentTopActivity;

        public UserInteraction(IMvxAndroidCurrentTopActivity currentTopActivity)
        {
            _currentTopActivity = currentTopActivity;
        }

        public void Confirm(string message, Action okClicked, string title = null, string okButton = "OK",
            string cancelButton = "Cancel")
        {
            // The answer is reduced to a plain callback that runs only for Ok; a cancel or a
            // dismiss does nothing.
            Confirm(message, confirmed =>
            {
                if (confirmed == UserInteractionResultType.Ok)
                {
                    okClicked();
                }
            }, title, okButton, cancelButton);
        }

        public void Confirm(string message, Action<UserInteractionResultType> answer, string title = null,
            string okButton = "OK", string cancelButton = "Cancel", bool okDestructive = false)
        {
            // A confirm requested while another is still open is not shown; its callback gets
            // Dismiss, as for a dialog closed without a choice, so a pending ConfirmAsync task
            // completes. The same holds when the activity is gone.
            if (_isAlertDisplayed)
            {
                answer?.Invoke(UserInteractionResultType.Dismiss);
                return;
            }

            // The flag is set before the activity checks, and every early exit below resets it.
            _isAlertDisplayed = true;
            var activity = _currentTopActivity.Activity;
            if (activity.IsActivityDead())
            {
                _isAlertDisplayed = false;
                answer?.Invoke(UserInteractionResultType.Dismiss);
                return;
            }

            activity.RunOnUiThread(() =>
            {
                // The activity is checked again because it can end between posting this work and
                // running it.
                if (activity.IsActivityDead())
                {
                    _isAlertDisplayed = false;
                    answer?.Invoke(UserInteractionResultType.Dismiss);
                    return;
                }

                var dialog = new AlertView(activity, title, message, okButton, answer, cancelButton);
                // Cancelling by touch or back is turned off, so the dialog closes only through its
                // buttons or a programmatic dismiss.
                dialog.SetCancelable(false);
                ShowAndHookUpEvent(activity, dialog, false);
            });
        }

        /// <summary>
        /// Each handler detaches itself from the dialog it fired for, and both clear the flag, so
        /// either event alone is enough to allow the next confirm.
        /// </summary>
        private void Dialog_Dismissed(object sender, EventArgs e)
        {
            if (sender is AlertView dialog)
            {
                dialog.Dismissed -= Dialog_Dismissed;
            }

            _isAlertDisplayed = false;
        }

        private void Dialog_DismissEvent(object sender, EventArgs e)
        {
            if (sender is AlertView dialog)
            {
                dialog.DismissEvent -= Dialog_DismissEvent;
                if (_alertDialogsOnScreen.Contains(dialog))
                {
                    _alertDialogsOnScreen.Remove(dialog);
                }
            }

            _isAlertDisplayed = false;
        }

        public Task<UserInteractionResultType> ConfirmAsync(string message, string title = null,
            string okButton = "OK", string cancelButton = "Cancel")
        {
            var tcs = new TaskCompletionSource<UserInteractionResultType>();
            // TrySetResult ignores a result after the first one, so a repeated callback does not
            // throw.
            Confirm(message, r => tcs.TrySetResult(r), title, okButton, cancelButton);
            return tcs.Task;
        }

        public void Alert(string message, Action done = null, string title = null, string okButton = "OK",
            bool showImmersiveToolbar = false)
        {
            var activity = _currentTopActivity.Activity;
            if (activity.IsActivityDead())
            {
                return;
            }

            activity.RunOnUiThread(() =>
            {
                var dialog = new AlertView(activity, title, message, okButton,
                    _ => done?.Invoke(), null);
                dialog.SetCancelable(false);
                ShowAndHookUpEvent(activity, dialog, showImmersiveToolbar);
            });
        }

        public Task AlertAsync(string message, string title = null, string okButton = "OK",
            bool showImmersiveToolbar = false)
        {
            var tcs = new TaskCompletionSource<object>();
            Alert(message, () => tcs.TrySetResult(null), title, okButton, showImmersiveToolbar);
            return tcs.Task;
        }

        public void ClearAll()
        {
            if (_currentTopActivity.Activity.IsActivityDead())
            {
                return;
            }

            // Each dialog on screen is closed as if it were cancelled, which sends Cancel to its
            // callback.
            foreach (var dialog in _alertDialogsOnScreen)
            {
                dialog?.TapAndDismiss(UserInteractionResultType.Cancel);
            }
        }

        private void ShowAndHookUpEvent(Activity activity, AlertView dialog, bool showImmersive)
        {
            if (!activity.IsActivityDead())
            {
                // The window is made not focusable before Show and made focusable again afterwards
                // unless immersive mode is asked for.
                dialog.Window.AddFlags(Android.Views.WindowManagerFlags.NotFocusable);
                _alertDialogsOnScreen.Add(dialog);
                
                dialog.Show();

                // When the activity is fullscreen, the dialog copies this with sticky immersive
                // flags that also hide the navigation bar.
                if (activity.Window.DecorView.SystemUiVisibility.HasFlag((Android.Views.StatusBarVisibility)Android.Views.SystemUiFlags.Fullscreen))
                {
                    dialog.Window.DecorView.SystemUiVisibility =
                        (Android.Views.StatusBarVisibility)(Android.Views.SystemUiFlags.ImmersiveSticky | Android.Views.SystemUiFlags.Fullscreen | Android.Views.SystemUiFlags.HideNavigation);
                }

                // Immersive flags set here replace the fullscreen flags set just above, and the
                // window stays not focusable.
                if (showImmersive)
                {
                    // UI Immersive mode 
                    dialog.Window.DecorView.SystemUiVisibility = ViewExtensions.DefaultImmersiveVisibilityFlags;
                }
                else
                {
                    dialog.Window.ClearFlags(Android.Views.WindowManagerFlags.NotFocusable);
                }

                // The dismiss handlers are attached only to dialogs that were actually shown.
                dialog.Dismissed += Dialog_Dismissed;
                dialog.DismissEvent += Dialog_DismissEvent;
            }
        }
    }
}
