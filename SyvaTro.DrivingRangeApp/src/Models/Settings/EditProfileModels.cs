/*
 * Groups the types for editing profile fields: the picker kinds, the keyboard kinds and the
 * bindable item model. Each item keeps fixed placeholder and helper text, while its value, error
 * and picker type raise change notifications. The constructor defaults to no picker and the normal
 * keyboard, and callers may set the keyboard and the owning EditProfileViewModel afterwards.
 */
using MvvmCross.ViewModels;
using SyvaTro.DrivingRangeApp.ViewModels.Settings;

namespace SyvaTro.DrivingRangeApp.Models.Settings
{
    public class EditProfileModels
    {
        public enum PickerType
        {
            None = 0,
            Birthday = 1,
            Gender = 2,
            Handicap = 3
        }

        public enum KeyboardInputType
        {
            Normal = 0,
            Email = 1
        }

        public class EditProfileItemModel : MvxNotifyPropertyChanged
        {
            private PickerType _pickerDialogType;
            private string _error;
            private string _value;

            public string PlaceholderText { get; }
            public string HelperText { get; }

            public KeyboardInputType KeyboardType { get; set; }

            /// <summary>
            /// Set by the code that builds the item; nothing in this class reads it.
            /// </summary>
            public EditProfileViewModel ParentViewModel { get; set; }
            public PickerType PickerDialogType
            {
                get => _pickerDialogType;

                set => SetProperty(ref _pickerDialogType, value);
            }

            public string Error
            {
                get => _error;

                set => SetProperty(ref _error, value);
            }

            public string Value
            {
                get => _value;
                set => SetProperty(ref _value, value);
            }

            public EditProfileItemModel(string placeholderText = "", string helperText = "", PickerType pickerType = PickerType.None)
            {
                PickerDialogType = pickerType;
                PlaceholderText = placeholderText;
                HelperText = helperText;
                KeyboardType = KeyboardInputType.Normal;
            }
        }
    }
}
