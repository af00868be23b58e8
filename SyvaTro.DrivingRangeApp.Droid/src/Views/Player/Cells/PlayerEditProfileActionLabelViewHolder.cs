/*
 * Builds a recycler row that shows one action as a tappable text label. Once a
 * PlayerEditProfileActionModel.ListViewModel item is the data context, its Text fills the label
 * and a tap on the label runs its ActionCommand.
 */
namespace SyvaTro.DrivingRangeApp.Droid.Views.Player.Cells
{
    using System;
    using Android.Views;
    using Android.Runtime;
    using Android.Widget;
    using MvvmCross.Platforms.Android.Binding;
    using MvvmCross.DroidX.RecyclerView;
    using MvvmCross.Binding.BindingContext;
    using MvvmCross.Platforms.Android.Binding.BindingContext;
    using SyvaTro.DrivingRangeApp.Models.Player;

    public class PlayerEditProfileActionLabelViewHolder : MvxRecyclerViewHolder
    {
        private TextView _text;

        protected PlayerEditProfileActionLabelViewHolder(IntPtr handle, JniHandleOwnership ownership) : base(handle, ownership) { }

        public PlayerEditProfileActionLabelViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView,
            context)
        {
            // The view lookup comes before the bindings are declared because the binding set
            // refers to the _text field.
            InitializeUi(itemView);

            InitializeBindings();
        }

        private void InitializeBindings()
        {
            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<PlayerEditProfileActionLabelViewHolder, PlayerEditProfileActionModel.ListViewModel>();
                set.Bind(_text).To(vm => vm.Text);
                // BindClick targets the label's click, so this plain TextView acts like a button
                // for the command.
                set.Bind(_text).For(v => v.BindClick()).To(vm => vm.ActionCommand);
                set.Apply();
            });
        }

        private void InitializeUi(View itemView)
        {
            _text = itemView.FindViewById<TextView>(Resource.Id.action_label);
        }
    }
}
