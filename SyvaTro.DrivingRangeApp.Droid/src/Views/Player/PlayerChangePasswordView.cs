/*
 * Shows a password-change form as a fragment: three masked text fields for the current password,
 * the new one and its repeat, plus a submit button. OnCreateView finds the controls, binds them to
 * the view model and then sets their captions. Each field feeds its text to the view model, shows
 * the view model's error text and reports when editing ends. The repeat field's editor action and
 * the button both run the same change-request command. The keyboard is hidden when the fragment
 * pauses, and back presses go to the view model's close command.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using SyvaTro.AppCore.UiComponents;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Player;
using Android.Text;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;


namespace SyvaTro.DrivingRangeApp.Droid.Views.Player
{
    /// <summary>
    /// The fragment is added to the back stack, so Back can return to the previous screen, and it
    /// is placed in the layoutContent container of the activity that hosts
    /// SettingsActivityHostViewModel.
    /// </summary>
    [MvxFragmentPresentation(AddToBackStack = true, FragmentContentId = Resource.Id.layoutContent, ActivityHostViewModelType = typeof(SettingsActivityHostViewModel))]
    public class PlayerChangePasswordView : BaseFragment<PlayerChangePasswordViewModel>
    {
        /// <summary>
        /// All four controls stay null until InitializeUi assigns them from the inflated layout.
        /// </summary>
        QuavitoTextInputFieldView _currentPassword;
        QuavitoTextInputFieldView _newPassword;
        QuavitoTextInputFieldView _repeatNewPassword;
        BigButton _btnChangePassword;

        /// <summary>
        /// InitializeUi must run before InitializeBindings and before the captions are set, because
        /// both target these fields; called earlier, they would hit null.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.PlayerChangePasswordView, container, false);
            InitializeUi(view);
            InitializeBindings();
            _currentPassword.Hint = Strings.PlayerChangePasswordCurrentCaptionText;
            _newPassword.Hint = Strings.PlayerChangePasswordNewCaptionText;
            _repeatNewPassword.Hint = Strings.PlayerChangePasswordNewAgainCaptionText;
            _btnChangePassword.Text = Strings.PlayerEditProfileSaveChangesText;
            return view;
        }

        /// <summary>
        /// Each field binds its Text, its Error and its EditingDidEnd command to the matching view
        /// model members. Nothing takes effect until Apply at the end.
        /// </summary>
        private void InitializeBindings()
        {
            var bindingSet = this.CreateBindingSet<PlayerChangePasswordView, PlayerChangePasswordViewModel>();
            bindingSet.Bind(_currentPassword).For(v => v.Text).To(vm => vm.Password);
            bindingSet.Bind(_currentPassword).For(v => v.Error).To(vm => vm.PasswordError);
            bindingSet.Bind(_currentPassword).For(v => v.EditingDidEnd).To(vm => vm.CurrentPasswordEditingDidEndCommand);
            bindingSet.Bind(_newPassword).For(v => v.Text).To(vm => vm.NewPassword);
            bindingSet.Bind(_newPassword).For(v => v.Error).To(vm => vm.NewPasswordError);
            bindingSet.Bind(_newPassword).For(v => v.EditingDidEnd).To(vm => vm.NewPasswordEditingDidEndCommand);
            bindingSet.Bind(_repeatNewPassword).For(v => v.Text).To(vm => vm.NewPasswordRepeat);
            bindingSet.Bind(_repeatNewPassword).For(v => v.Error).To(vm => vm.NewPasswordRepeatError);
            bindingSet.Bind(_repeatNewPassword).For(v => v.EditingDidEnd).To(vm => vm.NewPasswordRepeatEditingDidEndCommand);
            // Completing the repeat field through its editor action runs the same command as
            // tapping the button, so the change can be submitted from the keyboard.
            bindingSet.Bind(_repeatNewPassword).For(v => v.EditorClickCommand).To(vm => vm.RequestPasswordChangeCommand);
            bindingSet.Bind(_btnChangePassword).To(vm => vm.RequestPasswordChangeCommand);
            bindingSet.Apply();
        }

        public override void OnPause()
        {
            base.OnPause();
            // Hides the keyboard so it does not stay open over whatever screen comes next.
            Context.HideKeyboard(View);
        }

        /// <summary>
        /// Returning true marks the press as handled even when the view model is not a
        /// BaseActivityFlowViewModel and no close command runs.
        /// </summary>
        public override bool OnBackButtonPressed()
        {
            (ViewModel as BaseActivityFlowViewModel)?.CloseCommand.Execute();
            return true;
        }

        private void InitializeUi(View view)
        {
            _currentPassword = view.FindViewById<QuavitoTextInputFieldView>(Resource.Id.PlayerChangeEmailOldPasswordOldPasswordEditText);
            _newPassword = view.FindViewById<QuavitoTextInputFieldView>(Resource.Id.PlayerChangePasswordNewPasswordView);
            _repeatNewPassword = view.FindViewById<QuavitoTextInputFieldView>(Resource.Id.PlayerChangePasswordRepeatPasswordView);
            _btnChangePassword = view.FindViewById<BigButton>(Resource.Id.PlayerEditProfileSaveChanges);
            // This handler is removed again in OnDestroyView.
            view.Click += HideKeyBoardClick;

            // ClassText combined with TextVariationPassword makes each field a masked password
            // entry.
            _currentPassword.InputType = InputTypes.TextVariationPassword | InputTypes.ClassText;
            _newPassword.InputType = InputTypes.TextVariationPassword | InputTypes.ClassText;
            _repeatNewPassword.InputType = InputTypes.TextVariationPassword | InputTypes.ClassText;

            _currentPassword.SetTestIdentifier(TestExtensions.IdFor(TestKey.ProfileTab_ChangePassword_ChangePassCurrentEditText));
            _newPassword.SetTestIdentifier(TestExtensions.IdFor(TestKey.ProfileTab_ChangePassword_ChangePassNewEditText));
            _repeatNewPassword.SetTestIdentifier(TestExtensions.IdFor(TestKey.ProfileTab_ChangePassword_ChangePassRepeatEditText));
            _btnChangePassword.SetTestIdentifier(TestExtensions.IdFor(TestKey.ProfileTab_ChangePassword_SaveButton));
        }

        public override void OnDestroyView()
        {
            // View can be null here, for example if no view was created, so the handler is removed
            // only when a view exists.
            if (View != null)
            {
                View.Click -= HideKeyBoardClick;
            }
            base.OnDestroyView();
        }
    }
}
