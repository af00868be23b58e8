/*
 * Builds a recycler row that only displays an action's Text, taken from a
 * PlayerEditProfileActionModel.ListViewModel item, in a TextView. Unlike the button and label
 * rows, nothing here is bound to ActionCommand, so these bindings give the row no tap behavior.
 */
namespace SyvaTro.DrivingRangeApp.Droid.Views.Player.Cells
{
    using System;
    using Android.Views;
    using Android.Runtime;
    using Android.Widget;
    using MvvmCross.DroidX.RecyclerView;
    using MvvmCross.Binding.BindingContext;
    using MvvmCross.Platforms.Android.Binding.BindingContext;
    using SyvaTro.DrivingRangeApp.Models.Player;

    public class PlayerEditProfileActionListViewHolder : MvxRecyclerViewHolder
    {
        private TextView _text;

        protected PlayerEditProfileActionListViewHolder(IntPtr handle, JniHandleOwnership ownership) : base(handle, ownership) { }

        public PlayerEditProfileActionListViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView,
            context)
        {
            InitializeUi(itemView);

            InitializeBindings();
        }

        private void InitializeBindings()
        {
            // The set is built only once a data context has been assigned to the holder.
            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<PlayerEditProfileActionListViewHolder, PlayerEditProfileActionModel.ListViewModel>();
                set.Bind(_text).To(vm => vm.Text);
                set.Apply();
            });
        }

        private void InitializeUi(View itemView)
        {
            // The id is action_text, not the label row's action_label, so this row's layout must
            // define this id.
            _text = itemView.FindViewById<TextView>(Resource.Id.action_text);
        }
    }
}
