/*
 * Shows the player's avatar, name and nickname at the top of the settings list and lets the user
 * change or remove the picture. The values come from the SettingsViewModel in the binding context.
 * They are pushed once at construction and again on each matching PropertyChanged. A tap on the
 * avatar opens the activity's picture picker, but only when the host is a SettingsActivity and
 * camera permission is granted. The picker's result then goes to the upload or remove command.
 */
using Android.Views;
using System.ComponentModel;
using System.IO;
using SyvaTro.AppCore;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views;
using SyvaTro.DrivingRangeApp.Droid.Views.Player.Profile;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.ViewModels.Settings;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Settings.Cells
{
    using System;
    using Android.Runtime;
    using MvvmCross.DroidX.RecyclerView;
    using MvvmCross.Platforms.Android.Binding.BindingContext;

    public class SettingsHeaderViewHolder : MvxRecyclerViewHolder
    {
        private readonly View _itemView;
        private SettingsViewModel _viewModel;
        private PlayerProfileAvatarView _avatarView;
        /// <summary>
        /// True from the moment the picker opens until its callback finishes, so avatar taps in the
        /// meantime are ignored.
        /// </summary>
        private bool _modifyingImage;

        public SettingsHeaderViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            _itemView = itemView;
            _viewModel = BindingContext.DataContext as SettingsViewModel;
            _viewModel.PropertyChanged += ViewModelOnPropertyChanged;

            InitializeView(itemView);
            // Runs after InitializeView because each setter writes to _avatarView, which is null
            // until then.
            InitializeDefaultState();
        }

        private void InitializeDefaultState()
        {
            SetPlayerName();
            SetPlayerNickname();
            SetPlayerImagePath();
        }

        private void ViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(_viewModel.PlayerImagePath):
                    SetPlayerImagePath();
                    break;

                case nameof(_viewModel.PlayerName):
                    SetPlayerName();
                    break;

                case nameof(_viewModel.PlayerNickname):
                    SetPlayerNickname();
                    break;
            }
        }

        private void SetPlayerImagePath()
        {
            _avatarView.ProfilePictureUrl = _viewModel.PlayerImagePath;
        }

        private void SetPlayerNickname()
        {
            _avatarView.PlayerNickname = _viewModel.PlayerNickname;
        }

        private void SetPlayerName()
        {
            _avatarView.PlayerName = _viewModel.PlayerName;
        }

        /// <summary>
        /// Subscribing on attach and unsubscribing on detach keeps one Click handler while the row
        /// is on screen, even as the RecyclerView detaches and reattaches it.
        /// </summary>
        public override void OnAttachedToWindow()
        {
            _avatarView.Click += OnAvatarViewClick;
            base.OnAttachedToWindow();
        }

        public override void OnDetachedFromWindow()
        {
            _avatarView.Click -= OnAvatarViewClick;
            base.OnDetachedFromWindow();
        }

        private void InitializeView(View itemView)
        {
            _avatarView = itemView.FindViewById<PlayerProfileAvatarView>(Resource.Id.item_view_settings_list_header_avatar_view);
            _avatarView.ImageBackgroundColor = QuavitoColors.Grey.ToAndroidColor();
        }

        private async void OnAvatarViewClick(object sender, EventArgs e)
        {
            // The checks short-circuit in order, so camera permission is only requested when no
            // change is in progress and the context is a SettingsActivity.
            if (!_modifyingImage
                && !_itemView.Context.IsNull()
                && _itemView.Context is SettingsActivity settingsActivity
                && await _viewModel.RequestCameraPermission())
            {
                _modifyingImage = true;
                // The callback receives either a Stream for a new image or a bool for removal. The
                // final argument tells the picker whether a picture exists, based on a non-empty
                // PlayerImagePath.
                settingsActivity.ModifyPicture(async (selectedAction) =>
                {
                    try
                    {
                        switch (selectedAction)
                        {
                            case Stream captureStream:
                                // The using disposes the capture stream once resizing and upload
                                // finish, or when either throws.
                                using (captureStream)
                                {
                                    // The stream is resized with the arguments 1024 and 80, and
                                    // the upload command receives the resized stream, not the
                                    // original.
                                    var resized = await captureStream.ResizeImageStream(1024, 80);
                                    await _viewModel.UploadProfilePictureCommand.ExecuteAsync(resized);
                                }

                                break;

                            // Only true triggers removal. False or any other result falls through,
                            // and the finally block still clears the flag.
                            case bool isRemove when isRemove:
                                await _viewModel.RemovePlayerProfilePictureCommand.ExecuteAsync();
                                break;
                        }
                    }
                    finally
                    {
                        _modifyingImage = false;
                    }
                }, !_viewModel.PlayerImagePath.IsNullOrEmpty());
            }
        }
    }
}
