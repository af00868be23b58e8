/*
 * Binds a toggle settings row to a SettingsToggleModel. The title shows Text, the switch's checked
 * state follows IsToggled, and the switch's ValueChangedCommand is bound to the model's command.
 */
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Models.Settings.SettingsModels;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Settings.Cells
{
    public class SettingsToggleViewHolder : MvxRecyclerViewHolder
    {
        private TextView _title;
        private QuavitoSwitchCompat _switch;

        /// <summary>
        /// Views are found before bindings are made because the bindings target the _title and
        /// _switch fields.
        /// </summary>
        public SettingsToggleViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            InitializeView(itemView);
            InitializeBindings();
        }

        private void InitializeBindings()
        {
            using var set = this.CreateBindingSet<SettingsToggleViewHolder, SettingsToggleModel>();

            set.Bind(_title).To(vm => vm.Text);
            // The checked state and ValueChangedCommand are two separate bindings on the same
            // switch; disposing the set applies both.
            set.Bind(_switch).For(v => v.BindChecked()).To(vm => vm.IsToggled);
            set.Bind(_switch).For(v => v.ValueChangedCommand).To(vm => vm.ValueChangedCommand);
        }

        private void InitializeView(View itemView)
        {
            _title = itemView.FindViewById<TextView>(Resource.Id.textView_title);
            _switch = itemView.FindViewById<QuavitoSwitchCompat>(Resource.Id.switchCompat_toggle);
        }
    }
}
