/*
 * Lets the player edit their account profile. Initialize builds seven editable item models from
 * the stored profile and records each field's starting value. Birthday, gender and handicap are
 * chosen through picker dialogs raised with Interaction. Saving first checks for changes and
 * validates email and nickname, then sends an email change as its own request, then saves the
 * remaining field differences before closing the screen. Picture upload and removal set a shared
 * flag so that a later save goes ahead even when no field text changed, and ProfileUpdatedEvent
 * refreshes the header properties.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Microsoft.Extensions.Logging;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Account;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.Events.Profile;
using SyvaTro.DrivingRangeApp.Models.Player;
using SyvaTro.DrivingRangeApp.Models.Settings;
using static SyvaTro.DrivingRangeApp.Models.Settings.EditProfileModels;
using SyvaTro.DrivingRangeApp.Navigation;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.UseCases;
using SyvaTro.DrivingRangeApp.ViewModels.Player;

namespace SyvaTro.DrivingRangeApp.ViewModels.Settings
{
    /// <summary>
    /// Header values such as PlayerName, PlayerNickname and PlayerImagePath are read live from
    /// _profileService.Profile, so they only change on screen when OnProfileUpdated raises property
    /// changes for them.
    /// </summary>
    public class EditProfileViewModel : BasePlayerViewModel
    {
        private readonly IProfileService _profileService;
        private readonly IProgressHudService _progressHudService;
        private readonly ILanguageService _languageService;
        private readonly IUserInteraction _userInteraction;
        private readonly IValidationService _validationService;
        private readonly IAnalyticsService _analyticsService;
        private readonly IsIosUseCase _isIosUseCase;
        private readonly IPlatformHelperService _platformHelperService;
        private readonly ILogger<EditProfileViewModel> _logger;

        /// <summary>
        /// These item models are added to EditProfileModels in declaration order, and their indexes
        /// in that collection drive ScrollToIndex when a field fails validation.
        /// </summary>
        private EditProfileItemModel _emailAddressModel;
        private EditProfileItemModel _playerNameModel;
        private EditProfileItemModel _firstNameModel;
        private EditProfileItemModel _lastNameModel;
        private EditProfileItemModel _birthdayModel;
        private EditProfileItemModel _genderModel;
        private EditProfileItemModel _handicapModel;
        /// <summary>
        /// Snapshot of the profile taken in Initialize and compared by DidUserProfileChange; all
        /// stay null when no profile is loaded.
        /// </summary>
        private string _initialEmailAddress;
        private string _initialPlayerName;
        private string _initialFirstName;
        private string _initialLastName;
        private DateTime? _initialBirthday;
        private string _initialGender;
        private double? _initialHandicap;
        /// <summary>
        /// Set by picture upload or removal and by field differences found in OnSaveChanges.
        /// Nothing in this class sets it back to false, so once it is true a later save skips the
        /// no-change check.
        /// </summary>
        private bool _updateProfile;

        private List<PlayerGenderModel> _genderModels;
        private List<PlayerHandicapModel> _handicapModels;
        /// <summary>
        /// Holds the index of the item the view should scroll to, set whenever an email or nickname
        /// error is assigned.
        /// </summary>
        private int _scrollToIndex;

        public string PlayerImagePath => _profileService.Profile?.PicturePath;

        public string PlayerName => GetPlayerName();

        public string PlayerNickname => _profileService.Profile?.Nickname;

        public string LanguageCode => _languageService.Current.TwoLetterISOLanguageName;

        public string SaveChangesText => Strings.PlayerEditProfileSaveChangesText;

        public string GenderHint => Strings.PlayerEditProfileGenderHint;

        public string HandicapHint => Strings.PlayerEditProfileHandicapHint;

        public double DefaultHandicapValue => 36;

        public IMvxAsyncCommand RemovePlayerProfilePictureCommand { get; }

        public IMvxAsyncCommand<Stream> UploadProfilePictureCommand { get; }

        public IMvxAsyncCommand SaveChangesCommand { get; }

        public IMvxCommand OpenPickerCommand { get; }

        public IMvxCommand EditorClickCommand { get; }

        /// <summary>
        /// Raised by DoOpenPickerCommand; the view shows the dialog for the ItemModel and calls
        /// OkCancelCallback with the chosen text.
        /// </summary>
        private readonly MvxInteraction<EditProfileDialogInteraction> _interaction = new MvxInteraction<EditProfileDialogInteraction>();
        public MvxInteraction<EditProfileDialogInteraction> Interaction => _interaction;

        public MvxObservableCollection<EditProfileItemModel> EditProfileModels { get; }

        /// <summary>
        /// Both picker lists are created lazily on first access and filled once in the constructor.
        /// </summary>
        public List<PlayerGenderModel> GenderModels => _genderModels ?? (_genderModels = new List<PlayerGenderModel>());

        public List<PlayerHandicapModel> HandicapModels => _handicapModels ?? (_handicapModels = new List<PlayerHandicapModel>());

        public int ScrollToIndex
        {
            get => _scrollToIndex;
            // Raises a change notification on every assignment, even for the same index, so
            // repeated errors on one field still ask the view to scroll.
            set
            {
                _scrollToIndex = value;
                RaisePropertyChanged(() => ScrollToIndex);
            }
        }

        /// <summary>
        /// Builds the static picker data and the commands; the profile-dependent state is left for
        /// Initialize.
        /// </summary>
        public EditProfileViewModel(
            IQuavitoEventService eventService,
            IMvxNavigationService navigationService,
            ILogger<EditProfileViewModel> logger,
            IProgressHudService progressHudService,
            IProfileService profileService,
            ILanguageService languageService,
            IUserInteraction userInteraction,
            IValidationService validationService,
            INavigationFlowService navigationFlowService,
            IAnalyticsService analyticsService,
            IsIosUseCase isIosUseCase,
            IPlatformHelperService platformHelperService)
            : base(eventService, navigationService, navigationFlowService)
        {
            _progressHudService = progressHudService;
            _profileService = profileService;
            _languageService = languageService;
            _userInteraction = userInteraction;
            _validationService = validationService;
            _analyticsService = analyticsService;
            _isIosUseCase = isIosUseCase;
            _platformHelperService = platformHelperService;
            _logger = logger;

            EditProfileModels = new MvxObservableCollection<EditProfileItemModel>();

            GenderModels.AddRange(GetGenderModels());

            HandicapModels.AddRange(GetHandicapModels());

            RemovePlayerProfilePictureCommand = new MvxAsyncCommand(DoRemovePlayerProfilePicture);

            UploadProfilePictureCommand = new MvxAsyncCommand<Stream>(DoUploadProfilePicture);

            SaveChangesCommand = new MvxAsyncCommand(OnSaveChanges);

            // CheckModelType is the can-execute check, so only items with a picker type (birthday,
            // gender, handicap) can open a dialog.
            OpenPickerCommand = new MvxCommand<EditProfileItemModel>(DoOpenPickerCommand, CheckModelType);

            EditorClickCommand = new MvxCommand(DoEditorClickCommand);

            ViewTitle = Strings.SettingsOverview_Profile.ToUpper();
        }

        /// <summary>
        /// Order matters: the item models must exist before UpdateInitialValues, and both read the
        /// same stored profile, so the snapshot matches the values first shown.
        /// </summary>
        public override async Task Initialize()
        {
            InitializeSettingsModels();
            // With no stored profile, UpdateInitialValues returns early and the snapshot stays
            // null.
            UpdateInitialValues(_profileService.Profile?.ToProfile());
            await base.Initialize();
            InitializeEvents();
            _analyticsService.TrackEvent("Open Edit Profile", null);
        }

        /// <summary>
        /// Passes the camera permission request on to the platform helper and returns its result
        /// unchanged.
        /// </summary>
        public Task<bool> RequestCameraPermission()
        {
            return _platformHelperService.RequestCameraPermission();
        }

        private void InitializeEvents()
        {
            // The token is kept in LonglifeEventTokens, and the BackgroundThread option means
            // OnProfileUpdated runs off the UI thread.
            LonglifeEventTokens.Add(EventService.GetEvent<ProfileUpdatedEvent>().Subscribe(OnProfileUpdated, AppCore.Models.EventService.ThreadOption.BackgroundThread));
        }

        private void InitializeSettingsModels()
        {
            // Only email and nickname are marked required with an asterisk and the Required hint;
            // the other fields get an empty hint.
            _emailAddressModel = new EditProfileItemModel($"{Strings.PlayerEmailInputTextCaption}*", Strings.Required, PickerType.None)
            {
                KeyboardType = KeyboardInputType.Email,
                Value = _profileService.Profile?.EmailAddress,
            };

            _playerNameModel = new EditProfileItemModel($"{Strings.PlayerNameInputCaption}*", Strings.Required, PickerType.None)
            {
                Value = _profileService.Profile?.Nickname,
            };

            _firstNameModel = new EditProfileItemModel(Strings.PlayerEditProfileFirstNameCaption, "", PickerType.None)
            {
                Value = _profileService.Profile?.FirstName,
            };

            _lastNameModel = new EditProfileItemModel(Strings.PlayerEditProfileLastNameCaption, "", PickerType.None)
            {
                Value = _profileService.Profile?.LastName,
            };

            // Picker fields keep a reference back to this view model, and their stored values are
            // turned into display text by the ConvertToString and ToHandicapText extensions.
            _birthdayModel = new EditProfileItemModel(Strings.PlayerEditProfileBirthdayHint, "", PickerType.Birthday)
            {
                Value = _profileService.Profile?.Birthdate?.ConvertToString(),
                ParentViewModel = this,
            };

            _genderModel = new EditProfileItemModel(Strings.PlayerEditProfileGenderHint, "", PickerType.Gender)
            {
                Value = _profileService.Profile?.Gender,
                ParentViewModel = this,
            };

            _handicapModel = new EditProfileItemModel(Strings.PlayerEditProfileHandicapHint, "", PickerType.Handicap)
            {
                Value = _profileService.Profile?.Handicap?.ToHandicapText(),
                ParentViewModel = this,
            };

            // Resulting indexes: email 0, nickname 1, first name 2, last name 3, birthday 4,
            // gender 5, handicap 6.
            EditProfileModels.AddRange(
                new[]
                {
                    _emailAddressModel,
                    _playerNameModel,
                    _firstNameModel,
                    _lastNameModel,
                    _birthdayModel,
                    _genderModel,
                    _handicapModel
                });
        }

        /// <summary>
        /// Removes the picture and marks the profile as needing a save; the change is still sent
        /// only when SaveChangesCommand runs.
        /// </summary>
        private async Task DoRemovePlayerProfilePicture()
        {
            try
            {
                // Remove "heavy load" from UI thread when performing IO operations in Profile service
                await Task.Delay(200);
                await _progressHudService.ShowAsync(Strings.LoadingView_LoadingText);
                // The token source cancels the request after 10 seconds, and a cancellation lands
                // in the catch below.
                await _profileService.RemoveProfilePictureAsync(new CancellationTokenSource(TimeSpan.FromSeconds(10)).Token);
                _updateProfile = true;
                _analyticsService.TrackEvent("Remove Profile Picture", new Dictionary<string, string>
                    { { "ViewModel", nameof(EditProfileViewModel) } }
                );
            }
            catch (Exception)
            {
                // Any failure shows an error that is dismissed after 2 seconds, and _updateProfile
                // keeps its previous value.
                _progressHudService.ShowErrorWithStatus(Strings.PlayerProfileEditRemoveProfilePhotoError);
                _progressHudService.Dismiss(TimeSpan.FromSeconds(2));
            }
        }

        /// <summary>
        /// Same flow as removal, but the caller's stream is handed straight to the profile service
        /// with a 100 second timeout.
        /// </summary>
        private async Task DoUploadProfilePicture(Stream imageStream)
        {
            try
            {
                // Remove "heavy load" from UI thread when performing IO operations in Profile service
                await Task.Delay(200);
                await _progressHudService.ShowAsync(Strings.LoadingView_LoadingText);
                await _profileService.UploadProfilePictureAsync(imageStream, new CancellationTokenSource(TimeSpan.FromSeconds(100)).Token);
                _updateProfile = true;
                _analyticsService.TrackEvent("Update Profile Picture", new Dictionary<string, string>
                    { { "ViewModel", nameof(EditProfileViewModel) } }
                );
            }
            catch (Exception)
            {
                _progressHudService.ShowErrorWithStatus(Strings.PlayerProfileEditUploadError);
                _progressHudService.Dismiss(TimeSpan.FromSeconds(2));
            }
        }

        /// <summary>
        /// Save flow: skip if nothing changed, read field texts, validate, send an email change
        /// separately, copy each differing field onto a fresh profile, then save and navigate away.
        /// </summary>
        private async Task OnSaveChanges()
        {
            // Both checks must report no change: no field text differs from the snapshot and no
            // picture operation set _updateProfile.
            if (!DidUserProfileChange() && !_updateProfile)
            {
                _progressHudService.ShowInfoWithStatus(Strings.PlayerEditProfileThereIsNoChangeToSave);
                return;
            }

            try
            {
                // A missing item model becomes an empty string, so later Trim and comparison calls
                // get a non-null value.
                var emailAddress = _emailAddressModel?.Value ?? string.Empty;
                var playerName = _playerNameModel?.Value ?? string.Empty;
                var firstName = _firstNameModel?.Value ?? string.Empty;
                var lastName = _lastNameModel?.Value ?? string.Empty;
                var birthday = _birthdayModel?.Value.ConvertToDateTime();
                var gender = _genderModel?.Value ?? string.Empty;
                // An empty handicap text leaves this null, and the comparison below then keeps the
                // stored handicap as it is.
                double? handicap = null;
                if (!string.IsNullOrEmpty(_handicapModel?.Value))
                {
                    handicap = _handicapModel.Value.ConvertTextToHandicap();
                }

                // Both validations run before the results are combined, so the email and nickname
                // fields can each show an error at once.
                var emailValidationResult = CheckEmail(emailAddress);
                var playerNameValidationResult = await CheckPlayerName(playerName, _profileService.Profile?.Nickname, true);

                if (!emailValidationResult || !playerNameValidationResult)
                {
                    // Dismisses any HUD still showing, for example the loading HUD left by a
                    // picture operation, before returning with the field errors in place.
                    _progressHudService.Dismiss();
                    return;
                }

                // The email goes through its own ChangeEmailAsync call before the profile save, so
                // it is never copied onto the profile saved below.
                await HandleEmailChanges(_profileService.Profile?.ToProfile(), emailAddress);

                // A fresh profile object is taken here and edited field by field; only fields
                // whose text differs are trimmed and written.
                var profile = _profileService.Profile?.ToProfile();

                if (profile != null)
                {
                    if (!profile.Nickname.EqualsTo(playerName))
                    {
                        profile.Nickname = playerName.Trim();
                        _updateProfile = true;
                    }

                    if (!profile.FirstName.EqualsTo(firstName))
                    {
                        profile.FirstName = firstName.Trim();
                        _updateProfile = true;
                    }

                    if (!profile.LastName.EqualsTo(lastName))
                    {
                        profile.LastName = lastName.Trim();
                        _updateProfile = true;
                    }

                    // Clearing the birthday also counts as a change: a stored date compared with a
                    // null birthday gives a CompareTo result of 1, not 0, so null is written.
                    if ((profile.Birthdate == null && birthday != null) || (profile.Birthdate != null && profile.Birthdate.Value.CompareTo(birthday) != 0))
                    {
                        profile.Birthdate = birthday;
                        _updateProfile = true;
                    }

                    if (!profile.Gender.EqualsTo(gender))
                    {
                        profile.Gender = gender.Trim();
                        _updateProfile = true;
                    }

                    // Handicap counts as changed only when a value is newly set or differs by more
                    // than half a picker step of 0.1. For example, 12.0 and 12.04 count as equal,
                    // while 12.0 and 12.1 do not. The null check on profile.Handicap must stay first
                    // so the subtraction never runs on a missing stored value.
                    if ((profile.Handicap == null && handicap != null) || (handicap != null && Math.Abs((double)(profile.Handicap - handicap)) > 0.05))
                    {
                        profile.Handicap = handicap;
                        _updateProfile = true;
                    }

                    // Nothing is saved unless a field differed or a picture changed, so a save
                    // that only changes the email ends after HandleEmailChanges.
                    if (_updateProfile)
                    {
                        await SaveProfileChanges(profile);
                    }
                }
            }
            catch (Exception ex)
            {
                // Server errors are matched in priority order: duplicate nickname, then duplicate
                // email, then invalid email. Only the first match sets a field error and scroll
                // position. With no match, every description is shown in one alert, one line each,
                // prefixed by "- ".
                if (ex is ErrorResponseException e)
                {
                    var responseErrors = e.Response.Errors;
                    if (responseErrors.Any(re => re.Code == "DuplicateUserName"))
                    {
                        _playerNameModel.Error = Strings.SignupErrorDuplicateUserName;
                        ScrollToIndex = EditProfileModels.IndexOf(_playerNameModel);
                    }
                    else if (responseErrors.Any(re => re.Code == "DuplicateEmail"))
                    {
                        _emailAddressModel.Error = Strings.SignupErrorDuplicateEmail;
                        ScrollToIndex = EditProfileModels.IndexOf(_emailAddressModel);
                    }
                    else if (responseErrors.Any(re => re.Code == "InvalidEmail"))
                    {
                        _emailAddressModel.Error = Strings.SignupErrorInvalidEmail;
                        ScrollToIndex = EditProfileModels.IndexOf(_emailAddressModel);
                    }
                    else
                    {
                        _userInteraction.Alert(string.Join(Environment.NewLine, responseErrors.Select(item => "- " + item.Description)));
                    }
                }

                // Runs for every exception, including ones that are not ErrorResponseException,
                // after any field error has been set.
                _progressHudService.ShowErrorWithStatus(Strings.PlayerEditProfileSaveChangeError);
                _logger.LogError(ex, "An error occured while saving profile changes");
            }
        }

        private async Task HandleEmailChanges(Profile profile, string emailAddress)
        {
            if (!profile.EmailAddress.Trim().Equals(emailAddress.Trim(), StringComparison.OrdinalIgnoreCase))
            {
                var emailInfo = new ChangeEmailAddress { EmailAddress = _emailAddressModel.Value };
                var response = await _profileService.ChangeEmailAsync(emailInfo, new CancellationTokenSource(TimeSpan.FromSeconds(15)).Token);
                if (response)
                {
                    await _progressHudService.ShowSuccessWithStatus(Strings.PlayerEmailChangedSuccessfully, 1500);
                }
            }
        }

        /// <summary>
        /// An exact, case-sensitive match with the current nickname is accepted at once with no
        /// service call. Otherwise the validation service decides, and a failure sets the nickname
        /// error and scrolls to it.
        /// </summary>
        private async Task<bool> CheckPlayerName(string playerName, string currentPlayerName, bool checkUniqueness)
        {
            if (playerName.Equals(currentPlayerName))
            {
                return true;
            }

            var result = await _validationService.CheckPlayerName(playerName, currentPlayerName, checkUniqueness);

            if (!result.IsValid)
            {
                _playerNameModel.Error = result.Description;
                ScrollToIndex = EditProfileModels.IndexOf(_playerNameModel);
            }

            return result.IsValid;
        }

        /// <summary>
        /// Clears the old error, then runs both checks. When both fail, the IsValidEmail
        /// description replaces the NotEmpty one because it runs second.
        /// </summary>
        private bool CheckEmail(string email)
        {
            var valid = true;
            _emailAddressModel.Error = null;

            var result = _validationService.NotEmpty(email, Strings.SignupMissingEmailAddress);
            if (!result.IsValid)
            {
                _emailAddressModel.Error = result.Description;
                valid = false;
            }

            result = _validationService.IsValidEmail(email, Strings.SignupErrorInvalidEmail);
            if (!result.IsValid)
            {
                _emailAddressModel.Error = result.Description;
                valid = false;
            }

            if (!valid)
            {
                ScrollToIndex = EditProfileModels.IndexOf(_emailAddressModel);
            }

            return valid;
        }

        /// <summary>
        /// The local profile is updated and the save tracked whatever the result. Only a successful
        /// save clears the field errors, shows success, waits the same 1500 as the HUD, and then
        /// leaves the screen. On iOS this view model is closed; elsewhere the navigation stack pops
        /// to its root immediately.
        /// </summary>
        private async Task SaveProfileChanges(Profile profile)
        {
            _progressHudService.Dismiss();
            var saveResult = await _profileService.SaveProfileAsync(profile, new CancellationTokenSource(TimeSpan.FromSeconds(15)).Token);
            _profileService.UpdateLocalProfile(profile);
            _analyticsService.TrackEvent("Save Profile", null);
            if (saveResult)
            {
                EditProfileModels.ForEach(epm => epm.Error = null);
                await _progressHudService.ShowSuccessWithStatus(Strings.PlayerProfileChangedSuccessfully, 1500);
                await Task.Delay(1500);
                if (_isIosUseCase.Run())
                {
                    await NavigationService.Close(this, new CancellationToken());
                }
                else
                {
                    await NavigationService.ChangePresentation(new MvxPopToRootPresentationHint { PopImmediate = true }, new CancellationToken());
                }
            }
        }

        /// <summary>
        /// Raises notifications for the header values only; the editable item models keep whatever
        /// the user has typed.
        /// </summary>
        private void OnProfileUpdated()
        {
            RaisePropertyChanged(() => PlayerName);
            RaisePropertyChanged(() => PlayerNickname);
            RaisePropertyChanged(() => PlayerImagePath);
        }

        /// <summary>
        /// Builds the two gender options, each pairing a fixed code with its localized label.
        /// </summary>
        private List<PlayerGenderModel> GetGenderModels()
        {
            return new List<PlayerGenderModel>
            {
                new PlayerGenderModel
                {
                    Code = "male",
                    Text = Strings.PlayerGenderMale
                },
                new PlayerGenderModel
                {
                    Code = "female",
                    Text = Strings.PlayerGenderFemale
                }
            };
        }

        /// <summary>
        /// Builds whole-number handicap rows from +6 to 40, each with tenths as sub-rows. For i
        /// from -6 to 0, the label drops the sign and adds a plus, so -6 shows as "+6", and
        /// IsNegative is true. Zero appears twice: first "+0" with only .1 to .9, so +0.0 is not a
        /// second zero, then "0" with .0 to .9. That gives 48 rows.
        /// </summary>
        private List<PlayerHandicapModel> GetHandicapModels()
        {
            var subModel0 = new PlayerHandicapSubModel
            {
                Text = ".0",
                Value = 0
            };

            var subModels = new List<PlayerHandicapSubModel>
            {
                subModel0
            };

            // This list of .1 to .9 is shared by the "+0" row and copied into subModels; later
            // rows reference the lists and do not copy them.
            var subModelsList = new List<PlayerHandicapSubModel>();
            for (var i = 1; i <= 9; i++)
            {
                subModelsList.Add(new PlayerHandicapSubModel
                {
                    Text = $".{i}",
                    Value = i
                });
            }

            subModels.AddRange(subModelsList);

            var list = new List<PlayerHandicapModel>();

            for (var i = -6; i <= 40; i++)
            {
                list.Add(new PlayerHandicapModel
                {
                    Text = i <= 0 ? $"+{Math.Abs(i)}" : $"{i}",
                    Value = i,
                    IsNegative = i <= 0,
                    SubModels = i == 0 ? subModelsList : subModels
                });

                if (i == 0)
                {
                    list.Add(new PlayerHandicapModel
                    {
                        Text = $"{i}",
                        Value = i,
                        IsNegative = false,
                        SubModels = subModels
                    });
                }
            }

            // The end rows get new lists holding only ".0", so the range stops at +6.0 and 40.0
            // without changing the shared lists used by the other rows.
            var first = list.FirstOrDefault();
            if (first != null)
            {
                first.SubModels = new List<PlayerHandicapSubModel> { subModel0 };
            }
            var last = list.LastOrDefault();
            if (last != null)
            {
                last.SubModels = new List<PlayerHandicapSubModel> { subModel0 };
            }

            return list;
        }

        /// <summary>
        /// The callback writes the picked text into the item's Value, which save and change
        /// detection later read and convert.
        /// </summary>
        private void DoOpenPickerCommand(EditProfileItemModel model)
        {
            var interaction = new EditProfileDialogInteraction
            {
                OkCancelCallback = value =>
                {
                    model.Value = value;
                },
                ItemModel = model
            };
            Interaction.Raise(interaction);
        }

        /// <summary>
        /// With both names missing the join yields " ", which is whitespace, so the nickname is
        /// used instead. For example, "Ann" and "Lee" give "ANN LEE", and no profile gives an empty
        /// string.
        /// </summary>
        private string GetPlayerName()
        {
            var playerName = _profileService.Profile?.FirstName + " " + _profileService.Profile?.LastName;
            playerName = string.IsNullOrWhiteSpace(playerName) ? _profileService.Profile?.Nickname : playerName;
            return playerName?.ToUpper() ?? string.Empty;
        }

        /// <summary>
        /// Items created with PickerType.None, such as the email and name fields, cannot open a
        /// picker.
        /// </summary>
        private static bool CheckModelType(EditProfileItemModel model)
        {
            return model.PickerDialogType != PickerType.None;
        }

        /// <summary>
        /// Opens the birthday picker by reusing OpenPickerCommand with the birthday item.
        /// </summary>
        private void DoEditorClickCommand()
        {
            OpenPickerCommand.Execute(_birthdayModel);
        }

        /// <summary>
        /// Copies the stored profile fields into the snapshot fields that DidUserProfileChange
        /// compares against.
        /// </summary>
        private void UpdateInitialValues(Profile profile)
        {
            if (profile == null)
            {
                return;
            }

            _initialEmailAddress = profile.EmailAddress;
            _initialPlayerName = profile.Nickname;
            _initialFirstName = profile.FirstName;
            _initialLastName = profile.LastName;
            _initialBirthday = profile.Birthdate;
            _initialGender = profile.Gender;
            _initialHandicap = profile.Handicap;
        }

        /// <summary>
        /// Text fields are compared as plain strings. Birthday and handicap are converted from text
        /// first, so different formatting of the same value still counts as unchanged. Handicap
        /// equality here is exact, unlike the 0.05 tolerance in OnSaveChanges. A field cleared to
        /// "" against a null snapshot counts as a change.
        /// </summary>
        private bool DidUserProfileChange()
        {
            if (_emailAddressModel.Value == _initialEmailAddress
                && _playerNameModel.Value == _initialPlayerName
                && _firstNameModel.Value == _initialFirstName
                && _lastNameModel.Value == _initialLastName
                && _genderModel.Value == _initialGender)
            {
                var birthday = _birthdayModel.Value.ConvertToDateTime();
                if (birthday == _initialBirthday)
                {
                    var handicap = _handicapModel.Value?.ConvertTextToHandicap();

                    if (handicap == _initialHandicap)
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
