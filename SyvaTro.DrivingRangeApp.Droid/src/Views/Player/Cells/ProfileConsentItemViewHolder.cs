/*
 * Shows one consent row with a checkbox, its text and a disclosure icon, bound to a
 * SettingsConsentItemModel. The constructor resolves the views first and then registers the
 * bindings. DelayBind holds the bindings back until the holder receives its data context, so the
 * binding set is built only once a model is attached.
 */
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.DroidX.RecyclerView;

using SyvaTro.DrivingRangeApp.Models.Settings.SettingsModels;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Player.Cells
{
    public class ProfileConsentItemViewHolder : MvxRecyclerViewHolder
    {
        private CheckBox _profileConsentItemCheckbox;
        private TextView _profileConsentItemText;
        private ImageView _profileConsentItemDisclosure;

        /// <summary>
        /// Used by the Android runtime when it must re-create the managed wrapper for an existing
        /// Java object; this path resolves no views and registers no bindings.
        /// </summary>
        protected ProfileConsentItemViewHolder(System.IntPtr handle, Android.Runtime.JniHandleOwnership ownership)
            : base(handle, ownership)
        {
        }

        public ProfileConsentItemViewHolder(View itemView, IMvxAndroidBindingContext context)
            : base(itemView, context)
        {
            InitializeUi(itemView);
            InitializeBindings();
        }

        private void InitializeBindings()
        {
            this.DelayBind(() =>
            {
                var bindingSet = this.CreateBindingSet<ProfileConsentItemViewHolder, SettingsConsentItemModel>();
                bindingSet.Bind(_profileConsentItemCheckbox).To(vm => vm.IsAccepted);
                // The checkbox carries both a checked binding to IsAccepted and a click binding to
                // CheckBoxClickCommand, while CanChange controls whether it can be tapped at all.
                bindingSet.Bind(_profileConsentItemCheckbox).For(v => v.BindClick()).To(vm => vm.CheckBoxClickCommand);
                bindingSet.Bind(_profileConsentItemCheckbox).For(v => v.Enabled).To(vm => vm.CanChange);
                bindingSet.Bind(_profileConsentItemText).To(vm => vm.Text);
                bindingSet.Bind(_profileConsentItemDisclosure).For(v => v.BindVisible()).To(vm => vm.ShowDisclosure);
                bindingSet.Apply();
            });
        }

        private void InitializeUi(View itemView)
        {
            _profileConsentItemCheckbox = itemView.FindViewById<CheckBox>(Resource.Id.profile_consent_item_checkbox);
            _profileConsentItemText = itemView.FindViewById<TextView>(Resource.Id.profile_consent_item_text);
            _profileConsentItemDisclosure = ItemView.FindViewById<ImageView>(Resource.Id.profile_consent_item_disclosure);
        }
    }
}
