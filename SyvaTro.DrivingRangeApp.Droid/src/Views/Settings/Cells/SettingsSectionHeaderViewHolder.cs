/*
 * Shows a section title in the settings list by binding its single label to
 * SettingsHeaderModel.Text.
 */
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyvaTro.DrivingRangeApp.Models.Settings.SettingsModels;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Settings.Cells
{
    public class SettingsSectionHeaderViewHolder : MvxRecyclerViewHolder
    {
        private TextView _title;

        public SettingsSectionHeaderViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            InitializeView(itemView);
            // The binding targets _title, so the view lookup must come first.
            InitializeBinding();
        }

        private void InitializeBinding()
        {
            using var set = this.CreateBindingSet<SettingsSectionHeaderViewHolder, SettingsHeaderModel>();
            // With no For clause, MvvmCross binds the TextView's default target, its text.
            set.Bind(_title)
                .To(vm => vm.Text);
        }

        private void InitializeView(View itemView)
        {
            _title = itemView.FindViewById<TextView>(Resource.Id.item_view_settings_list_header_title);
        }
    }
}
