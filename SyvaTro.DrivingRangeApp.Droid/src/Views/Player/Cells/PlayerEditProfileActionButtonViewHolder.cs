/*
 * Builds a recycler row that shows one action as a button. The constructor finds the button in the
 * inflated row and then registers bindings. Once a PlayerEditProfileActionModel.ListViewModel item
 * is the data context, its Text fills the button and the button is wired to its ActionCommand.
 */
namespace SyvaTro.DrivingRangeApp.Droid.Views.Player.Cells
{
    using System;
    using Android.Views;
    using Android.Runtime;
    using MvvmCross.Platforms.Android.Binding;
    using MvvmCross.DroidX.RecyclerView;
    using MvvmCross.Binding.BindingContext;
    using MvvmCross.Platforms.Android.Binding.BindingContext;
    using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;
    using SyvaTro.DrivingRangeApp.Models.Player;

    public class PlayerEditProfileActionButtonViewHolder : MvxRecyclerViewHolder
    {
        private BigButton _button;

        protected PlayerEditProfileActionButtonViewHolder(IntPtr handle, JniHandleOwnership ownership) : base(handle, ownership) { }

        public PlayerEditProfileActionButtonViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView,
            context)
        {
            // This runs before InitializeBindings because the binding set refers to _button.
            InitializeUi(itemView);

            InitializeBindings();
        }

        private void InitializeBindings()
        {
            // DelayBind waits until a data context exists before building the set, so the holder
            // can be created before any item is assigned.
            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<PlayerEditProfileActionButtonViewHolder, PlayerEditProfileActionModel.ListViewModel>();
                set.Bind(_button).For(v => v.BindText()).To(vm => vm.Text);
                // There is no For here, so the command goes to the button's default binding
                // target.
                set.Bind(_button).To(vm => vm.ActionCommand);
                set.Apply();
            });
        }

        private void InitializeUi(View itemView)
        {
            _button = itemView.FindViewById<BigButton>(Resource.Id.action_button);
        }
    }
}
