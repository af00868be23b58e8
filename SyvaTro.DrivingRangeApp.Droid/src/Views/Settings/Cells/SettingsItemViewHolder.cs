/*
 * Shows one settings row by binding its title label to SettingsItemModel.Text and its value label
 * to SettingsItemModel.Value from the row's data context.
 */
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyvaTro.DrivingRangeApp.Models.Settings.SettingsModels;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Settings.Cells
{
    public class SettingsItemViewHolder : MvxRecyclerViewHolder
    {
        private TextView _value;
        private TextView _title;

        public SettingsItemViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            // The views must be found first, because the bindings created next target the _title
            // and _value fields.
            InitializeView(itemView);
            InitializeBinding();
        }

        private void InitializeBinding()
        {
            // Disposing the set at the end of this method applies its bindings.
            using var set = this.CreateBindingSet<SettingsItemViewHolder, SettingsItemModel>();
            set.Bind(_title)
                .For(v => v.BindText())
                .To(vm => vm.Text);
            set.Bind(_value)
                .For(v => v.BindText())
                .To(vm => vm.Value);
        }

        private void InitializeView(View itemView)
        {
            _title = itemView.FindViewById<TextView>(Resource.Id.item_view_settings_list_header_title);
            _value = itemView.FindViewById<TextView>(Resource.Id.item_view_settings_list_value_text);
        }
    }
}
