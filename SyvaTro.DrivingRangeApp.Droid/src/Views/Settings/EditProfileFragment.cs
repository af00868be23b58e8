/*
 * Android settings screen for editing a player's profile. It inflates the layout, gathers seven
 * text input fields in a fixed order, and binds each one by position to the view model's
 * EditProfileModels list. When the view model raises an interaction, the fragment opens a date,
 * gender or handicap picker and returns the chosen value through that interaction's callback.
 * Tapping the avatar requests camera permission, then lets the host SettingsActivity take, pick or
 * remove a photo, resizing and uploading images through view model commands.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Icu.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.View;
using AndroidX.Fragment.App;
using Java.Lang;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;
using SyvaTro.AppCore;
using SyvaTro.AppCore.UiComponents;
using SyvaTro.DrivingRangeApp.Converters;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Droid.Views.Player.Profile;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.Settings;
using SyvaTro.DrivingRangeApp.Models.Settings.EditProfileModels;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Settings;
using SyvaTro.DrivingRangeApp.Views.Settings;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Settings
{
    /// <summary>
    /// Shown inside the settings host activity's frmSettingsHostLayout container and added to the
    /// back stack, so Back returns to the previous settings page.
    /// </summary>
    [MvxFragmentPresentation(AddToBackStack = true, FragmentContentId = Resource.Id.frmSettingsHostLayout, ActivityHostViewModelType = typeof(SettingsActivityHostViewModel))]
    public class EditProfileFragment : BaseFragment<EditProfileViewModel>
    {
        private int _scrollToIndex;
        private ScrollView _editProfileScrollView;
        private PlayerProfileAvatarView _profileAvatarView;
        private QuavitoTextInputFieldView _emailInputFieldView;
        private QuavitoTextInputFieldView _playerNameInputFieldView;
        private QuavitoTextInputFieldView _firstNameInputFieldView;
        private QuavitoTextInputFieldView _lastNameInputFieldView;
        private QuavitoTextInputFieldView _birthdayInputFieldView;
        private QuavitoTextInputFieldView _genderInputFieldView;
        private QuavitoTextInputFieldView _handicapInputFieldView;
        private BigButton _saveChangesButton;
        private DatePickerDialog _birthdayPicker;
        private GenderPickerView _genderPicker;
        private HandicapPickerView _handicapPicker;
        /// <summary>
        /// Holds the interaction most recently received, so picker callbacks can report the chosen
        /// value through its OkCancelCallback.
        /// </summary>
        private EditProfileDialogInteraction _editProfileDialogInteraction;
        /// <summary>
        /// Set while an avatar change is in progress so further avatar taps are ignored until the
        /// picture callback finishes.
        /// </summary>
        private bool _modifyingImage;
        /// <summary>
        /// The order of this list is significant, because InitializeBindings binds the entry at
        /// index i to EditProfileModels[i].
        /// </summary>
        private readonly List<QuavitoTextInputFieldView> _inputFieldViews = new List<QuavitoTextInputFieldView>();
        private IMvxInteraction<EditProfileDialogInteraction> _interaction;

        public int ScrollToIndex
        {
            get => _scrollToIndex;
            // Setting any value, even an unchanged one, scrolls the form back to the top; the
            // stored index is not read anywhere else in this class.
            set
            {
                _scrollToIndex = value;
                _editProfileScrollView.SmoothScrollTo(0, 0);
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            // The base call runs before BindingInflate so the MvvmCross binding context is set up
            // before the layout is inflated.
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.fragment_edit_profile, container, false);

            // InitializeUi must run before InitializeBindings, because the bindings target the
            // views and the _inputFieldViews list that it fills.
            InitializeUi(view);
            InitializeBindings();

            return view;
        }

        public override void OnDestroyView()
        {
            // Unsubscribes the avatar click handler; the next OnCreateView subscribes a fresh one
            // on the new avatar view.
            if (_profileAvatarView != null)
            {
                _profileAvatarView.Click -= OnProfileImageClick;
            }

            base.OnDestroyView();
        }

        private void InitializeBindings()
        {
            var set = this.CreateBindingSet<EditProfileFragment, EditProfileViewModel>();

            // One-way, so the fragment only receives the view model's interaction; assigning it
            // goes through the Interaction setter, which attaches the Requested handler.
            set.Bind(this)
               .For(v => v.Interaction)
               .To(vm => vm.Interaction)
               .OneWay();

            set.Bind(this)
               .For(v => v.ScrollToIndex)
               .To(vm => vm.ScrollToIndex);

            set.Bind(_saveChangesButton)
                .For(v => v.Text)
                .To(vm => vm.SaveChangesText);

            set.Bind(_saveChangesButton)
                .For(v => v.BindClick())
                .To(vm => vm.SaveChangesCommand);

            set.Bind(_profileAvatarView)
                .For(v => v.PlayerName)
                .To(vm => vm.PlayerName);

            set.Bind(_profileAvatarView)
               .For(v => v.PlayerNickname)
               .To(vm => vm.PlayerNickname);

            set.Bind(_profileAvatarView)
               .For(v => v.ProfilePictureUrl)
               .To(vm => vm.PlayerImagePath);

            // Only the last name field is bound to EditorClickCommand.
            set.Bind(_lastNameInputFieldView)
                .For(v => v.EditorClickCommand)
                .To(vm => vm.EditorClickCommand);

            // Positions are 0 email, 1 player name, 2 first name, 3 last name, 4 birthday, 5
            // gender, 6 handicap, and they must match the order of the view model's
            // EditProfileModels.
            for (var i = 0; i < _inputFieldViews.Count; i++)
            {
                var item = _inputFieldViews[i];

                set.Bind(item)
                    .For(v => v.HelperText)
                    .To(vm => vm.EditProfileModels[i].HelperText);

                set.Bind(item)
                    .For(v => v.Hint)
                    .To(vm => vm.EditProfileModels[i].PlaceholderText);

                set.Bind(item)
                    .For(v => v.Error)
                    .To(vm => vm.EditProfileModels[i].Error);

                // Every field shares OpenPickerCommand and passes its own model as the parameter,
                // so the view model can tell which field was tapped.
                set.Bind(item)
                    .For(v => v.ClickCommand)
                    .To(vm => vm.OpenPickerCommand);

                set.Bind(item)
                   .For(v => v.ClickCommandParameter)
                   .To(vm => vm.EditProfileModels[i]);

                set.Bind(item)
                    .For(v => v.Text)
                    .To(vm => vm.EditProfileModels[i].Value);

                // Position 5 is the gender field, which gets an additional Text binding that
                // passes the stored value through GenderCodeToStringConverter.
                if (i == 5)
                {
                    set.Bind(item)
                        .For(v => v.Text)
                        .To(vm => vm.EditProfileModels[i].Value)
                        .WithConversion(new GenderCodeToStringConverter());
                }
            }

            // None of the bindings above take effect until Apply is called.
            set.Apply();
        }

        public IMvxInteraction<EditProfileDialogInteraction> Interaction
        {
            get => _interaction;
            // Detaches the handler from the previous interaction before attaching it to the new
            // one, so one interaction never triggers the handler twice; a null value simply leaves
            // nothing subscribed.
            set
            {
                if (_interaction != null)
                    _interaction.Requested -= OnInteractionRequested;
                _interaction = value;
                if (_interaction != null)
                    _interaction.Requested += OnInteractionRequested;
            }
        }

        private void InitializeUi(View view)
        {
            _editProfileScrollView = view.FindViewById<ScrollView>(Resource.Id.scrEditProfile);
            _editProfileScrollView.SmoothScrollingEnabled = true;
            
            _profileAvatarView = view.FindViewById<PlayerProfileAvatarView>(Resource.Id.ppavPlayerAvatar);
            // The avatar uses a grey background behind the image.
            _profileAvatarView.ImageBackgroundColor = QuavitoColors.Grey.ToAndroidColor();
            _profileAvatarView.Click += OnProfileImageClick;

            // Clearing first keeps a recreated view from appending duplicate fields, which would
            // shift the indices used by the bindings.
            _inputFieldViews.Clear();

            _emailInputFieldView = view.FindViewById<QuavitoTextInputFieldView>(Resource.Id.tifvEmail);
            _inputFieldViews.Add(_emailInputFieldView);

            _playerNameInputFieldView = view.FindViewById<QuavitoTextInputFieldView>(Resource.Id.tifvPlayerName);
            _inputFieldViews.Add(_playerNameInputFieldView);

            _firstNameInputFieldView = view.FindViewById<QuavitoTextInputFieldView>(Resource.Id.tifvFirstName);
            _inputFieldViews.Add(_firstNameInputFieldView);

            _lastNameInputFieldView = view.FindViewById<QuavitoTextInputFieldView>(Resource.Id.tifvLastName);
            _inputFieldViews.Add(_lastNameInputFieldView);

            _birthdayInputFieldView = view.FindViewById<QuavitoTextInputFieldView>(Resource.Id.tifvBirthday);
            // Birthday, gender and handicap are flagged as drop-down menus because their values
            // come from pickers, not from typing.
            _birthdayInputFieldView.IsDropDownMenu = true;
            _inputFieldViews.Add(_birthdayInputFieldView);

            _genderInputFieldView = view.FindViewById<QuavitoTextInputFieldView>(Resource.Id.tifvGender);
            _genderInputFieldView.IsDropDownMenu = true;
            _inputFieldViews.Add(_genderInputFieldView);

            _handicapInputFieldView = view.FindViewById<QuavitoTextInputFieldView>(Resource.Id.tifvHandicap);
            _handicapInputFieldView.IsDropDownMenu = true;
            _inputFieldViews.Add(_handicapInputFieldView);

            _saveChangesButton = view.FindViewById<BigButton>(Resource.Id.btnSaveChanges);
        }

        private void OnInteractionRequested(object sender, MvxValueEventArgs<EditProfileDialogInteraction> eventArgs)
        {
            // The keyboard is hidden before any picker is shown.
            HideKeyBoardClick(sender, eventArgs);

            _editProfileDialogInteraction = eventArgs.Value;
            // Every picker starts from the field's current string value.
            var selectedValue = _editProfileDialogInteraction.ItemModel.Value;

            switch (_editProfileDialogInteraction.ItemModel.PickerDialogType)
            {
                case PickerType.Date:
                    // Focus is cleared from the last name field before the calendar opens.
                    if(_lastNameInputFieldView.HasFocus)
                    {
                        _lastNameInputFieldView.ClearFocus();
                    }

                    // If ConvertToDateTime yields null, ShowCalendar falls back to today's date.
                    ShowCalendar(selectedValue.ConvertToDateTime());
                    break;
                case PickerType.Gender:
                    ShowGenderPicker(selectedValue);
                    break;
                case PickerType.Handicap:
                    ShowHandicapPicker(selectedValue);
                    break;
            }
        }

        private void ShowCalendar(DateTime? birthday)
        {
            // Android's DatePickerDialog uses zero-based months, so one is subtracted; a birthday
            // on the 15th of March 1990 opens at year 1990, month 2, day 15.
            _birthdayPicker = new DatePickerDialog(
                Activity,
                BirthdayPickerDateSet,
                birthday?.Year ?? DateTime.Now.Year, (birthday?.Month ?? DateTime.Now.Month) - 1, birthday?.Day ?? DateTime.Now.Day);

            // Calendar.Instance returns a new calendar on each call, so the minimum and maximum
            // are separate objects.
            var minDate = Calendar.Instance;
            var maxDate = Calendar.Instance;

            if (minDate != null && maxDate != null)
            {
                //Allow people up to 120 years old
                var minAllowedBirthday = DateTime.Now.AddYears(-120);
                // The earliest selectable date is today's day and month, 120 years back, with the
                // month again shifted to zero-based.
                minDate.Set(minAllowedBirthday.Year, minAllowedBirthday.Month - 1, minAllowedBirthday.Day);
                _birthdayPicker.DatePicker.MinDate = minDate.TimeInMillis;

                //13 yrs required to create an account
                var maxAllowedBirthday = DateTime.Now.AddYears(-13);
                // The latest selectable date is today's day and month, 13 years back, so ages
                // under 13 cannot be picked.
                maxDate.Set(maxAllowedBirthday.Year, maxAllowedBirthday.Month - 1, maxAllowedBirthday.Day);
                _birthdayPicker.DatePicker.MaxDate = maxDate.TimeInMillis;
            }

            // Passing the dialog as its own click listener keeps DatePickerDialog's built-in
            // handling, in which the positive button reports the date to BirthdayPickerDateSet.
            _birthdayPicker.SetButton((int)DialogButtonType.Positive, Strings.OK, _birthdayPicker);
            _birthdayPicker.SetButton((int)DialogButtonType.Negative, Strings.Cancel, _birthdayPicker);
            _birthdayPicker.Show();
        }

        private void BirthdayPickerDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            _birthdayPicker.UpdateDate(e.Date);
            // The chosen date goes back to the view model as a string through the interaction
            // captured in OnInteractionRequested.
            _editProfileDialogInteraction.OkCancelCallback.Invoke(e.Date.ConvertToString());
        }

        private void ShowGenderPicker(string value)
        {
            // The picker is created once and then reused, so the value and interaction passed to
            // its constructor are the ones from the first time it opens.
            if (_genderPicker == null)
                _genderPicker = new GenderPickerView(Activity, ViewModel, value, _editProfileDialogInteraction);

            _genderPicker.Show();
        }

        private void ShowHandicapPicker(string value)
        {
            // Like the gender picker, the handicap picker is built on first use and keeps its
            // constructor arguments afterwards.
            if (_handicapPicker == null)
                _handicapPicker = new HandicapPickerView(Activity, ViewModel, value, _editProfileDialogInteraction);

            _handicapPicker.Show();
        }

        private async void OnProfileImageClick(object sender, EventArgs e)
        {
            // Ignores taps while an earlier avatar change is still running.
            if(_modifyingImage)
                return;

            if(Activity.IsNull())
                return;

            // The photo flow depends on SettingsActivity.ModifyPicture, so nothing happens under
            // any other host activity.
            var activity = Activity as SettingsActivity;
            if (activity == null)
                return;

            // If camera permission is refused, the tap does nothing.
            var granted = await ViewModel.RequestCameraPermission();
            if (granted)
            {
                // The flag is set before the picture options open and cleared in the finally block
                // of the callback, whether the upload or removal succeeds or throws.
                _modifyingImage = true;

                // The callback receives a Stream when a photo was taken or selected, or true when
                // removal was chosen; any other value falls through without action.
                activity.ModifyPicture(async selectedAction =>
                    {
                        try
                        {
                            switch (selectedAction)
                            {
                                //Take/Select photo
                                case Stream imageStream:
                                    // The original stream is disposed once the resized image has
                                    // been uploaded.
                                    await using (imageStream)
                                    {
                                        // The image is resized with maxSize 1024 and quality 80
                                        // before it is handed to the upload command.
                                        var resizedImage = await imageStream.ResizeImageStream(maxSize: 1024, quality: 80);
                                        await ViewModel.UploadProfilePictureCommand.ExecuteAsync(resizedImage);
                                    }
                                    break;

                                //Remove existing photo
                                case true:
                                    await ViewModel.RemovePlayerProfilePictureCommand.ExecuteAsync();
                                    break;
                            }
                        }
                        finally
                        {
                            _modifyingImage = false;
                        }
                    },
                    !ViewModel.PlayerImagePath.IsNullOrEmpty());
            }
        }
    }
}
