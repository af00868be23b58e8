/*
 * Defines the row models of a settings list: headers, summary text, tappable items, sign-out,
 * toggles, selectable items and consent entries. Each implements ISettingsModel, so one list can
 * hold them together. Text is fixed at construction, while mutable state goes through SetProperty
 * so bindings are notified. SettingsItemModel is the base of the interactive rows and carries an
 * optional value string, a target view-model type and a click command, all supplied by the code
 * that builds the list. The consent row keeps ShowDisclosure in step with its URL and consent
 * type.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System;
using System.Runtime.CompilerServices;
using SyvaTro.DrivingRangeApp.Models.Player;

namespace SyvaTro.DrivingRangeApp.Models.Settings
{
    public partial class SettingsModels
    {
        public class SettingsHeaderModel : MvxNotifyPropertyChanged, ISettingsModel
        {
            public SettingsHeaderModel(string text)
            {
                this.Text = text;
            }

            public string Text { get; }
        }

        public class SettingsSummaryModel : MvxNotifyPropertyChanged, ISettingsModel
        {
            public SettingsSummaryModel(string text)
            {
                this.Text = text;
            }

            public string Text { get; }
        }

        public class SettingsItemModel : MvxNotifyPropertyChanged, ISettingsModel
        {
            /// <summary>
            /// Starts empty, and the constructor default is also empty, so Value is null only if a
            /// caller passes null.
            /// </summary>
            private string _value = string.Empty;

            public SettingsItemModel(string text, string value = "")
            {
                this.Text = text;
                Value = value;
            }

            public string Text { get; }

            /// <summary>
            /// Only holds the type; nothing in this class navigates to it.
            /// </summary>
            public Type NextViewModel { get; set; }

            public string Value
            {
                get => this._value;
                set => this.SetProperty(ref this._value, value);
            }

            public IMvxCommand ClickCommand { get; set; }
        }

        public class SettingsSignOutModel : SettingsItemModel
        {
            public SettingsSignOutModel(string text) : base(text)
            {

            }
        }

        public class SettingsToggleModel : SettingsItemModel
        {
            private IMvxCommand<bool> _valueChangedCommand;
            private bool _isToggled;

            public SettingsToggleModel(string text, bool isToggled = false) : base(text)
            {
                this.IsToggled = isToggled;
            }

            public IMvxCommand<bool> ValueChangedCommand
            {
                get => this._valueChangedCommand;
                set => this.SetProperty(ref this._valueChangedCommand, value);
            }

            public bool IsToggled
            {
                get => this._isToggled;
                set => this.SetProperty(ref this._isToggled, value);
            }

            /// <summary>
            /// Maps null to false, so an unknown state shows as off.
            /// </summary>
            public void SetToggled(bool? isToggled)
            {
                this.IsToggled = isToggled ?? false;
            }
        }

        public class SettingsSelectableItemModel : SettingsItemModel
        {
            private bool _isSelected;

            public SettingsSelectableItemModel(string text, bool isSelected = false) : base(text)
            {
                this.IsSelected = isSelected;
            }

            /// <summary>
            /// Unlike the toggle row's command, this one is a plain property and raises no
            /// notification when replaced.
            /// </summary>
            public IMvxCommand<bool> ValueChangedCommand { get; set; }


            public bool IsSelected
            {
                get => this._isSelected;
                set => this.SetProperty(ref this._isSelected, value);
            }
        }

        public class SettingsConsentItemModel : SettingsItemModel
        {
            private string _consentUrl = string.Empty;

            private bool _isAccepted;
            private bool _showDisclosure;
            private ProfileConsentSourceType _consentType;

            public string Key { get; set; }

            public string Version { get; set; }

            public string FacilityId { get; set; }

            public DateTimeOffset Updated { get; set; }

            /// <summary>
            /// Defaults to true; nothing in this class reads it.
            /// </summary>
            public bool CanChange { get; set; } = true;

            public string ConsentUrl
            {
                get => _consentUrl;
                set
                {
                    // SetProperty stores the new URL first, so the line below sees it. The flag is
                    // written to the field directly, so no ShowDisclosure notification comes from
                    // here.
                    this.SetProperty(ref this._consentUrl, value);
                    _showDisclosure = !string.IsNullOrEmpty(ConsentUrl) && ConsentType != ProfileConsentSourceType.Coach;
                }
            }

            public ProfileConsentSourceType ConsentType
            {
                get => _consentType;
                set
                {
                    // Same rule as the URL setter: the disclosure shows only for a non-empty URL
                    // on a consent whose type is not Coach.
                    this.SetProperty(ref this._consentType, value);
                    _showDisclosure = !string.IsNullOrEmpty(ConsentUrl) && ConsentType != ProfileConsentSourceType.Coach;
                }
            }

            public bool IsAccepted
            {
                get => _isAccepted;
                set => this.SetProperty(ref this._isAccepted, value);
            }

            public bool ShowDisclosure
            {
                get => _showDisclosure;
                set => this.SetProperty(ref this._showDisclosure, value);
            }

            public MvxAsyncCommand CheckBoxClickCommand { get; set; }  

            public SettingsConsentItemModel(string text, string consentUrl, bool isAccepted = false) : base(text)
            {
                IsAccepted = isAccepted;
                // ConsentUrl is set while ConsentType still holds its default, so the disclosure
                // flag is worked out again when the type is set later.
                ConsentUrl = consentUrl;
            }

        }
    }
}
