/*
 * Lets the user pick a gender from the view model's list in a scrolling number picker and returns
 * the chosen code. OnCreate fills the picker with the models' texts and preselects the entry whose
 * Code equals the lower-cased incoming value. The picker position is an index into GenderModels,
 * so OK maps it straight back to that model and hands its Code to OkCancelCallback. Cancel only
 * closes the dialog. Dismiss swallows the not-attached exception, and Dispose unhooks the buttons
 * and releases the view wrappers once.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.ViewModels.Settings;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views
{
    public class GenderPickerView : AlertDialog
    {
        private readonly EditProfileViewModel _viewModel;
        private readonly Models.Settings.EditProfileDialogInteraction _editProfileDialogInteraction;
        private readonly string _pickerValue;

        private TextView _title;
        private NumberPicker _genderPicker;
        private Button _okButton;
        private Button _cancelButton;
        private bool _isDisposed;

        public GenderPickerView(Context context, EditProfileViewModel viewModel, string pickerValue, Models.Settings.EditProfileDialogInteraction editProfileDialogInteraction)
            : base(context)
        {
            _viewModel = viewModel;
            _pickerValue = pickerValue;
            _editProfileDialogInteraction = editProfileDialogInteraction;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            this.SetContentView(Resource.Layout.playereditprofile_genderpickerview);

            _title = FindViewById<TextView>(Resource.Id.genderTitle);
            _genderPicker = FindViewById<NumberPicker>(Resource.Id.genderModelPicker);
            _okButton = FindViewById<Button>(Resource.Id.genderOkButton);
            _cancelButton = FindViewById<Button>(Resource.Id.genderCancelButton);

            _title.Text = _viewModel.GenderHint;

            List<string> genderTexts = _viewModel.GenderModels.Select(item => item.Text).ToList();
            // Stops the picker's inner text field from taking focus, so values are chosen by
            // scrolling and no keyboard opens.
            _genderPicker.DescendantFocusability = DescendantFocusability.BlockDescendants;
            // Displayed values are cleared before the range changes, so NumberPicker does not
            // check the new range against an old label array. The labels are set again after
            // MaxValue; for example, three models give the range 0..2 and three labels.
            _genderPicker.SetDisplayedValues(null);
            _genderPicker.MinValue = 0;
            _genderPicker.MaxValue = genderTexts.Count - 1;
            _genderPicker.SetDisplayedValues(genderTexts.ToArray());
            // Set after the range, because changing MinValue or MaxValue recomputes wrapping in
            // NumberPicker.
            _genderPicker.WrapSelectorWheel = false;

            // Codes are compared with the lower-cased value, so an upper-case input matches a
            // lower-case Code. With no match, the picker stays on its first entry.
            var genderModel = _viewModel.GenderModels.FirstOrDefault(item => item.Code == _pickerValue.ToLower());
            if (genderModel != null)
            {
                var index = _viewModel.GenderModels.FindIndex(item => item == genderModel);
                _genderPicker.Value = index;
            }

            _okButton.Text = Strings.OK.ToUpper();
            _cancelButton.Text = Strings.Cancel.ToUpper();

            _okButton.Click += OkButton_Click;
            _cancelButton.Click += CancelButton_Click;
        }

        private void OkButton_Click(object sender, System.EventArgs e)
        {
            // Value lies in 0..Count-1, so it addresses GenderModels directly.
            int currentSelectedModelIndex = _genderPicker.Value;

            _editProfileDialogInteraction.OkCancelCallback.Invoke(_viewModel.GenderModels[currentSelectedModelIndex].Code);
            Dismiss();
        }

        private void CancelButton_Click(object sender, System.EventArgs e)
        {
            Dismiss();
        }

        public override void Dismiss()
        {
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

        /// <summary>
        /// The click handlers are removed before the view wrappers are disposed, and the flag stops
        /// this from running twice.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            if (_okButton != null)
            {
                _okButton.Click -= OkButton_Click;
            }
            if (_cancelButton != null)
            {
                _cancelButton.Click -= CancelButton_Click;
            }

            _title?.Dispose();
            _genderPicker?.Dispose();
            _okButton?.Dispose();
            _cancelButton?.Dispose();

            _isDisposed = true;
            base.Dispose(disposing);
        }
    }
}
