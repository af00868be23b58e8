/*
 * Binds a sign-out settings row: the title shows the item's Text, and tapping the row runs the
 * item's ClickCommand.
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
    public class SettingsSignOutViewHolder : MvxRecyclerViewHolder
    {
        private TextView _title;

        /// <summary>
        /// InitializeView must run first so the title field exists when the bindings are set.
        /// </summary>
        public SettingsSignOutViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            InitializeView(itemView);
            InitializeBindings();
        }

        private void InitializeBindings()
        {
            using var set = this.CreateBindingSet<SettingsSignOutViewHolder, SettingsItemModel>();

            set.Bind(_title).To(vm => vm.Text);
            // The click is bound on the whole row view rather than the title, so a tap anywhere in
            // the row counts.
            set.Bind(ItemView).For(v => v.BindClick()).To(vm => vm.ClickCommand);
        }

        private void InitializeView(View itemView)
        {
            _title = itemView.FindViewById<TextView>(Resource.Id.textView_title);
        }
    }
}
