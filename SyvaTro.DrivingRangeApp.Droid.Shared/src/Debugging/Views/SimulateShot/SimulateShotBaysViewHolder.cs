/*
 * Grid cell for one bay, showing a BayItem's Title on a text view. The view is found in the
 * constructor. The binding is deferred with DelayBind, so it is created only once a data context
 * has been assigned to the holder.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Android.Widget;
using SyvaTro.DrivingRangeApp.Debugging.Models;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Debugging.Views.SimulateShot
{
    public class SimulateShotBaysViewHolder : MvxRecyclerViewHolder
    {
        private TextView _button;
        
        public SimulateShotBaysViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            InitializeUi(itemView);
            InitializeBindings();
        }

        void InitializeBindings()
        {
            // DelayBind runs this block when the holder first gets a data context, not during
            // construction.
            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<SimulateShotBaysViewHolder, BayItem>();
            
                set.Bind(_button).For(v => v.Text).To(vm => vm.Title);
                set.Apply();
            });
        }
        
        void InitializeUi(View view)
        {
            _button = view.FindViewById<TextView>(Resource.Id.bayListView_itemTemplateButton);
        }
    }
}
