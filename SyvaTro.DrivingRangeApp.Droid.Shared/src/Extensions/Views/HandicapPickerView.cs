/*
 * Lets the user pick a handicap with two linked number pickers: one for the whole part, from
 * HandicapModels, and one for the fraction, from the chosen model's SubModels. OnCreate converts
 * the incoming text to a number, splits it into a whole part and a tenths digit, preselects the
 * matching model and sub model, and fills the second picker. ModelPicker_ValueChanged refills the
 * second picker whenever the first one moves. OK rebuilds a number from the two selections, turns
 * it back into handicap text and passes it to OkCancelCallback. Both buttons close the dialog, and
 * its Dismiss swallows the not-attached exception.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.ViewModels.Settings;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views
{
    using System;

    using Android.Views;

    using Models.Player;

    public class HandicapPickerView : AlertDialog
    {
        private readonly EditProfileViewModel _viewModel;
        private readonly Models.Settings.EditProfileDialogInteraction _editProfileDialogInteraction;
        private readonly string _pickerValue;
        private TextView _title;
        private NumberPicker _modelPicker;
        private NumberPicker _subModelPicker;
        private Button _okButton;
        private Button _cancelButton;
        /// <summary>
        /// Holds the texts of HandicapModels in list order, built once in the constructor; a picker
        /// position indexes both this list and HandicapModels.
        /// </summary>
        private readonly List<string> _handicapModelsTextList;
        private bool _isDisposed;

        public HandicapPickerView(Context context, EditProfileViewModel viewModel, string pickerValue, Models.Settings.EditProfileDialogInteraction editProfileDialogInteraction)
            : base(context)
        {
            _viewModel = viewModel;
            _pickerValue = pickerValue;
            _editProfileDialogInteraction = editProfileDialogInteraction;
            _handicapModelsTextList = _viewModel.HandicapModels.Select(item => item.Text).ToList();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            this.SetContentView(Resource.Layout.playereditprofile_handicappickerview);

            _title = FindViewById<TextView>(Resource.Id.handicapTitle);
            _modelPicker = FindViewById<NumberPicker>(Resource.Id.handicapModelPicker);
            _subModelPicker = FindViewById<NumberPicker>(Resource.Id.handicapSubModelPicker);
            _okButton = FindViewById<Button>(Resource.Id.handicapOkButton);
            _cancelButton = FindViewById<Button>(Resource.Id.handicapCancelButton);

            _title.Text = _viewModel.HandicapHint;
            _subModelPicker.WrapSelectorWheel = false;

            // Hooked before Value is set below. Setting Value from code does not raise
            // ValueChanged, so this method fills the second picker itself.
            _modelPicker.ValueChanged += ModelPicker_ValueChanged;

            _subModelPicker.DescendantFocusability = _modelPicker.DescendantFocusability = DescendantFocusability.BlockDescendants;
            _modelPicker.SetDisplayedValues(null);
            _modelPicker.MinValue = 0;
            _modelPicker.MaxValue = _handicapModelsTextList.Count - 1;
            _modelPicker.SetDisplayedValues(_handicapModelsTextList.ToArray());
            _modelPicker.WrapSelectorWheel = false;

            // A null text, or one that converts to 0, falls back to 36. The value is formatted to
            // one decimal and split at the point; for example, "12.4" gives parts "12" and "4", so
            // the whole part is 12 and the digit is 4.
            double handicapValue = _pickerValue?.ConvertTextToHandicap() ?? 0;
            string[] handicapParts = (handicapValue != 0 ? handicapValue : 36).ToString("0.0", CultureInfo.InvariantCulture).Split(".", StringSplitOptions.None);

            PlayerHandicapModel handicapModel = null;
            PlayerHandicapSubModel handicapSubModel = null;

            if (handicapParts.Length == 2)
            {
                int left = int.Parse(handicapParts[0]);
                int right = int.Parse(handicapParts[1]);

                // HandicapModels may hold more than one model whose whole value is 0. Text without
                // a "+" picks the last of them, while text with "+" or a nonzero whole part picks
                // the first. A value such as -0.3 formats as "-0.3" and also parses to a whole
                // part of 0.
                if (left == 0 && !_pickerValue.Contains("+"))
                {
                    handicapModel = _viewModel.HandicapModels.LastOrDefault(item => (int)item.Value == left);
                }
                else
                {
                    handicapModel = _viewModel.HandicapModels.FirstOrDefault(item => (int)item.Value == left);
                }

                // The sub model is the one whose integer Value equals the tenths digit, such as 4
                // for "12.4"; it is null when the model has no such entry.
                handicapSubModel = handicapModel?.SubModels?.FirstOrDefault(item => (int)item.Value == right);
            }
            if (handicapModel != null)
            {
                var index = _viewModel.HandicapModels.FindIndex(item => item == handicapModel);
                _modelPicker.Value = index;

                // The second picker's range and labels come from the matched model; for example,
                // ten sub models give the range 0..9.
                List<string> subModelTextList = handicapModel.SubModels.Select(item => item.Text).ToList();
                _subModelPicker.SetDisplayedValues(null);
                _subModelPicker.MinValue = 0;
                _subModelPicker.MaxValue = subModelTextList.Count - 1;
                _subModelPicker.SetDisplayedValues(subModelTextList.ToArray());

                if (handicapSubModel != null)
                {
                    index = handicapModel.SubModels.FindIndex(item => item == handicapSubModel);
                    _subModelPicker.Value = index;
                }
            }
            _okButton.Text = Strings.OK.ToUpper();
            _cancelButton.Text = Strings.Cancel.ToUpper();

            _okButton.Click += OkButton_Click;
            _cancelButton.Click += CancelButton_Click;
        }

        /// <summary>
        /// The model is looked up by its displayed text rather than by index, so the first model
        /// with that text supplies the labels. A current sub position beyond the new MaxValue is
        /// clamped by NumberPicker.
        /// </summary>
        private void ModelPicker_ValueChanged(object sender, NumberPicker.ValueChangeEventArgs e)
        {
            var index = e.NewVal;
            var selectedHandicapText = _handicapModelsTextList[index];
            var submodelItems = _viewModel.HandicapModels.FirstOrDefault(item => item.Text == selectedHandicapText).SubModels.Select(item => item.Text).ToList();

            // Displayed values are cleared before resizing, so the new range is not checked
            // against the previous model's label array.
            _subModelPicker.SetDisplayedValues(null);
            _subModelPicker.MinValue = 0;
            _subModelPicker.MaxValue = submodelItems.Count - 1;
            _subModelPicker.SetDisplayedValues(submodelItems.ToArray());
        }

        private void OkButton_Click(object sender, System.EventArgs e)
        {
            int currentSelectedModelIndex = _modelPicker.Value;
            int currentSelectedSubModelIndex = _subModelPicker.Value;
            var handicapModel = _viewModel.HandicapModels[currentSelectedModelIndex];
            var handicapSubModel = handicapModel.SubModels[currentSelectedSubModelIndex];

            double handicapModelValue = handicapModel.Value;
            double handicapSubModelValue = handicapSubModel.Value;
            int subModelLength = 1;

            // Finds the smallest power of ten above the sub value to turn it into a fraction. For
            // example, 4 gives 10 and 0.4, 25 gives 100 and 0.25, and 0 leaves 1 and adds nothing.
            while (handicapSubModelValue / subModelLength >= 1)
            {
                subModelLength *= 10;
            }

            // For IsNegative models the fraction is subtracted, otherwise it is added. For
            // example, model Value -2 with sub 4 gives -2.4, and model Value 12 with sub 4 gives
            // 12.4.
            double selectedHandicapValue = handicapModel.IsNegative
                ? handicapModelValue - ((handicapSubModelValue / subModelLength))
                : handicapModelValue + ((handicapSubModelValue / subModelLength));

            _editProfileDialogInteraction.OkCancelCallback.Invoke(selectedHandicapValue.ToHandicapText());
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

        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            // Event handlers and view wrappers are released only on an explicit Dispose; the flag
            // limits the cleanup to one pass.
            if (disposing)
            {
                if (_modelPicker != null)
                {
                    _modelPicker.ValueChanged -= ModelPicker_ValueChanged;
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
                _modelPicker?.Dispose();
                _subModelPicker?.Dispose();
                _okButton?.Dispose();
                _cancelButton?.Dispose();
            }

            _isDisposed = true;

            base.Dispose(disposing);
        }
    }
}
