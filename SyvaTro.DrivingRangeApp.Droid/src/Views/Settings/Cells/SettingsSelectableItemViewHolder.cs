/*
 * Binds one selectable settings row: the title shows the item's Text, and the checkmark image is
 * visible only while the item's IsSelected is true.
 */
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyvaTro.DrivingRangeApp.Models.Settings.SettingsModels;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Settings.Cells
{
    public class SettingsSelectableItemViewHolder : MvxRecyclerViewHolder
    {
        private TextView _title;
        private ImageView _checkmark;

        /// <summary>
        /// Views are looked up before bindings are created, since the binding set targets the
        /// fields that InitializeView fills.
        /// </summary>
        public SettingsSelectableItemViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            InitializeView(itemView);
            InitializeBindings();
        }

        private void InitializeBindings()
        {
            // Disposing the set applies the bindings against whatever SettingsSelectableItemModel
            // becomes this holder's data context.
            using var set = this.CreateBindingSet<SettingsSelectableItemViewHolder, SettingsSelectableItemModel>();

            set.Bind(_title).To(vm => vm.Text);
            set.Bind(_checkmark).For(v => v.BindVisible()).To(vm => vm.IsSelected);
        }

        private void InitializeView(View itemView)
        {
            _title = itemView.FindViewById<TextView>(Resource.Id.textView_title);
            _checkmark = itemView.FindViewById<ImageView>(Resource.Id.imageView_checkmark);
        }
    }
}
