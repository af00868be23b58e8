/*
 * Hosts the settings screens as fragments in a dialog-themed activity. Both the toolbar back image
 * and the system back button pop the fragment back stack until one entry remains, and then the
 * activity finishes. Each back stack change sets the toolbar title from the ViewTitle of the top
 * fragment's view model, or finishes the activity when no fragments are left. ModifyPicture stores
 * a callback and launches the image picker, and OnActivityResult later passes that callback true
 * to remove the picture, the picked image data, or false on cancel. ModifyPicture must therefore
 * be called before a picker result can reach anyone.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using System;
using System.Linq;
using SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views
{
    [MvxActivityPresentation]
    [Activity(Theme = "@style/GamesHost_Dialog", Icon = "@mipmap/ic_launcher", WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden, ScreenOrientation = ScreenOrientation.Locked)]
    public class SettingsActivity : BaseActivity<SettingsActivityHostViewModel>
    {
        #region Properties

        private TextView _toolbarTextView;
        private ImageView _backImageView;
        private Action<object> _pictureSelectedAction;

        #endregion

        #region Lifecycle

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_settings);
            InitializeUi();
            InitializeBackStackListener();
        }

        protected override void OnDestroy()
        {
            // This detaches both handlers attached during OnCreate, so the fragment manager and
            // the view no longer hold references to this activity.
            SupportFragmentManager.BackStackChanged -= OnBackStackChanged;
            _backImageView.Click -= OnBackImageViewClicked;
            base.OnDestroy();
        }

        public override void OnBackPressed()
        {
            // The keyboard is hidden first so it does not stay open over the previous screen or
            // after the activity closes.
            this.HideKeyboard(_backImageView);
            // With three entries, back leaves two; with one entry, which is the first settings
            // screen, the activity finishes instead of leaving an empty container.
            if (SupportFragmentManager.BackStackEntryCount > 1)
            {
                SupportFragmentManager.PopBackStackImmediate();
                return;
            }

            Finish();
        }

        #endregion

        #region Overrides

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // The request code is the one passed in ModifyPicture; a cancelled result may carry a
            // null intent, so the intent is only read when present.
            if (requestCode == Common.ModifyPictureRequestCode)
            {
                if (ViewModel != null)
                {
                    // This clears the flag that ModifyPicture set, whatever result arrives.
                    ViewModel.IsTakingPicture = false;
                }
                if (resultCode == Result.Ok)
                {
                    // The callback's argument tells the outcome: true means remove the picture,
                    // the ImagePicker value means a new picture, and false means the picker was
                    // cancelled.
                    if (data != null && data.GetBooleanExtra("remove_picture", false))
                    {
                        _pictureSelectedAction?.Invoke(true);
                    }
                    else if (data != null)
                    {
                        var imageBytes = ImagePicker.GetBitmapFromResult(this, requestCode, resultCode, data);
                        // When the picker yields nothing, the method returns without calling the
                        // callback, so the caller gets no notification; result codes other than Ok
                        // and Canceled are also ignored.
                        if (imageBytes == null) return;
                        _pictureSelectedAction?.Invoke(imageBytes);
                    }
                }
                else if (resultCode == Result.Canceled)
                {
                    _pictureSelectedAction?.Invoke(false);
                }
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Each call replaces the stored callback, so only the latest caller receives the result.
        /// hasPicture is passed to the picker intent.
        /// </summary>
        public void ModifyPicture(Action<object> pictureSelectedAction, bool hasPicture = false)
        {
            _pictureSelectedAction = pictureSelectedAction;
            if (ViewModel != null)
            {
                ViewModel.IsTakingPicture = true;
            }
            StartActivityForResult(ImagePicker.GetPickImageIntent(this, hasPicture, ""), Common.ModifyPictureRequestCode);
        }

        #endregion

        #region Private methods

        private void InitializeUi()
        {
            _backImageView = FindViewById<ImageView>(Resource.Id.backImageView);
            _toolbarTextView = FindViewById<TextView>(Resource.Id.titleTextView);
            _backImageView.Click += OnBackImageViewClicked;
        }

        private void OnBackImageViewClicked(object sender, EventArgs e)
        {
            OnBackPressed();
        }

        private void InitializeBackStackListener()
        {
            SupportFragmentManager.BackStackChanged += OnBackStackChanged;
        }

        private void OnBackStackChanged(object sender, EventArgs e)
        {
            // The check counts fragments still attached, not back stack entries, so the activity
            // finishes only when the last fragment is gone.
            if (SupportFragmentManager.Fragments.Count > 0)
            {
                UpdateToolbarTitle();
            }
            else
            {
                Finish();
            }
        }

        private void UpdateToolbarTitle()
        {
            // Last() takes the most recently added fragment. If it is not an MvxFragment with a
            // BaseViewModel, the toolbar keeps its current title.
            if (!(SupportFragmentManager.Fragments.Last() is MvvmCross.Platforms.Android.Views.Fragments.MvxFragment fragment)) return;
            if (!(fragment.ViewModel is BaseViewModel baseViewModel)) return;

            SetToolbarTitle(baseViewModel.ViewTitle);
        }

        public void SetToolbarTitle(string text)
        {
            // A null or empty title leaves the previous toolbar text in place instead of blanking
            // it.
            if (!text.IsNullOrEmpty())
            {
                _toolbarTextView.Text = text;
            }
        }

        #endregion
    }
}
