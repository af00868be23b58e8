/*
 * Builds the settings list footer: a version label and three link labels whose text comes from the
 * SettingsViewModel taken from the binding context's data context, not from a per-item binding.
 * The constructor finds the views and turns each link text into a clickable, colored span. It then
 * fills in the version. Later PropertyChanged events rebuild only the label whose source property
 * changed. Tapping a link runs the matching view-model command, and Dispose detaches the
 * view-model and span handlers.
 */
using System;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using System.ComponentModel;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers.Listeners;
using SyvaTro.DrivingRangeApp.ViewModels.Settings;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Settings.Cells
{
    public class SettingsFooterViewHolder : MvxRecyclerViewHolder
    {
        /// <summary>
        /// The settings screen's view model, read once in the constructor. Every label and command
        /// in this holder goes through it.
        /// </summary>
        private readonly SettingsViewModel _viewModel;
        private MultipleTapGestureListener _tripleTapGestureListener;
        private TextView _versionLabel;
        private TextView _privacyNoticeLinkLabel;
        private TextView _termsAndConditionsLinkLabel;
        private TextView _ossLicensesLinkLabel;
        /// <summary>
        /// Holds the span most recently built for each link. Each rebuild replaces the field, and
        /// Dispose detaches the handler from whichever span is current.
        /// </summary>
        private CustomClickableSpan _privacyNoticeClickableSpan;
        private CustomClickableSpan _termsAndConditionsClickableSpan;
        private CustomClickableSpan _ossLibrariesClickableSpan;

        public SettingsFooterViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            // The as-cast gives null for any other data-context type, and the next line would then
            // throw, so this holder requires a SettingsViewModel context.
            _viewModel = BindingContext.DataContext as SettingsViewModel;
            _viewModel.PropertyChanged += ViewModelOnPropertyChanged;

            // InitializeView runs first so the labels exist before the version is written. The
            // three link labels get their spans inside InitializeView itself.
            InitializeView(itemView);
            SetVersionLabel();
        }

        private void ViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // nameof yields the bare property name, e.g. "VersionNumber", which matches the string
            // the view model raises. Any other property name is ignored.
            switch (e.PropertyName)
            {
                case nameof(_viewModel.VersionNumber):
                    SetVersionLabel();
                    break;

                case nameof(_viewModel.PrivacyNoticeText):
                    SetPrivacyNoticeSpannableString();
                    break;

                case nameof(_viewModel.TermsAndConditionsText):
                    SetTermsAndConditionsSpannableString();
                    break;

                case nameof(_viewModel.OpenSourceLibrariesText):
                    SetOssLibrariesSpannableString();
                    break;
            }
        }

        private void SetVersionLabel()
        {
            _versionLabel?.SetText(_viewModel?.VersionNumber, TextView.BufferType.Normal);
        }

        private void PrivacyNoticeClickableSpan_Click(View obj)
        {
            _viewModel?.ShowPrivacyNotice.Execute();
        }

        private void TermsAndConditionsClickableSpan_Click(View obj)
        {
            _viewModel?.ShowTermsAndConditions.Execute();
        }

        private void OssLibrariesClickableSpan_Click(View obj)
        {
            _viewModel?.ShowOpenSourceLibraries.Execute();
        }

        protected override void Dispose(bool disposing)
        {
            // Detaching from the view model stops it from keeping a reference to this holder after
            // disposal.
            _viewModel.PropertyChanged -= ViewModelOnPropertyChanged;
            _privacyNoticeClickableSpan.Click -= PrivacyNoticeClickableSpan_Click;
            _ossLibrariesClickableSpan.Click -= OssLibrariesClickableSpan_Click;
            _termsAndConditionsClickableSpan.Click -= TermsAndConditionsClickableSpan_Click;
            base.Dispose(disposing);
        }

        private void InitializeView(View view)
        {
            _versionLabel = view.FindViewById<TextView>(Resource.Id.item_view_settings_list_version_label);

            // The listener gets the toggle-debug action plus the arguments 3 and 1500, which
            // govern which taps trigger it. Its OnTap is then wired to the version label's Click.
            _tripleTapGestureListener = new MultipleTapGestureListener(v => _viewModel.ToggleDebugCommand.Execute(), 3, 1500d);
            _versionLabel.Click += _tripleTapGestureListener.OnTap;

            _privacyNoticeLinkLabel = view.FindViewById<TextView>(Resource.Id.item_view_settings_list_privacy_link_text);
            SetPrivacyNoticeSpannableString();

            _termsAndConditionsLinkLabel =
                view.FindViewById<TextView>(Resource.Id.item_view_settings_list_terms_and_conditions_link_text);
            SetTermsAndConditionsSpannableString();

            _ossLicensesLinkLabel = view.FindViewById<TextView>(Resource.Id.item_view_settings_list_licenses_link_text);
            SetOssLibrariesSpannableString();
        }

        private void SetPrivacyNoticeSpannableString()
        {
            _privacyNoticeClickableSpan = CreateAndSetClickableSpan(_privacyNoticeLinkLabel,
                _viewModel?.PrivacyNoticeText, PrivacyNoticeClickableSpan_Click);
        }

        private void SetTermsAndConditionsSpannableString()
        {
            _termsAndConditionsClickableSpan = CreateAndSetClickableSpan(_termsAndConditionsLinkLabel,
                _viewModel?.TermsAndConditionsText, TermsAndConditionsClickableSpan_Click);
        }

        private void SetOssLibrariesSpannableString()
        {
            _ossLibrariesClickableSpan = CreateAndSetClickableSpan(_ossLicensesLinkLabel,
                _viewModel?.OpenSourceLibrariesText, OssLibrariesClickableSpan_Click);
        }

        /// <summary>
        /// Wraps the whole text in a clickable span and a color span, installs the result on the
        /// label, and returns the clickable span so the caller can keep it for later
        /// unsubscription.
        /// </summary>
        private static CustomClickableSpan CreateAndSetClickableSpan(TextView label,
            string text, Action<View> clickHandler)
        {
            SpannableString spannableString = new(text);
            CustomClickableSpan clickableSpan = new();
            clickableSpan.Click += clickHandler;
            // Both spans run from 0 to text.Length, e.g. 0..14 for a 14-character text, so the
            // entire label is the link. ExclusiveExclusive keeps text inserted at either edge
            // outside the span.
            spannableString.SetSpan(clickableSpan, 0, text.Length, SpanTypes.ExclusiveExclusive);
            // Colors the full text with the app's primary text color.
            spannableString.SetSpan(new ForegroundColorSpan(Colors.PrimaryTextColor.ToAndroidColor()), 0, text.Length,
                SpanTypes.ExclusiveExclusive);
            label.TextFormatted = spannableString;
            // Without LinkMovementMethod the TextView does not pass touches to a ClickableSpan,
            // and taps on the link would do nothing.
            label.MovementMethod = new LinkMovementMethod();

            return clickableSpan;
        }
    }
}
