/*
 * Creates the rows of a settings list, inflating each from the selectable-item layout and wrapping
 * it in a holder bound to that row's item.
 */
using System;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using static SyvaTro.DrivingRangeApp.Droid.Shared.Resource;
using SyvaTro.DrivingRangeApp.Droid.Views.Settings.Cells;
using SyvaTro.DrivingRangeApp.Models.Settings.SettingsModels;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Settings.Adapters
{
    public class BasePreferenceAdapter : MvxRecyclerAdapter
    {
        public BasePreferenceAdapter(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public BasePreferenceAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {
        }

        /// <summary>
        /// viewType is ignored, so every row becomes a selectable row. Each row gets its own
        /// binding context so rows keep separate data contexts. With no binding context, the base
        /// adapter creates the holder.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            if (BindingContext != null)
            {
                var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);


                return new SettingsSelectableItemViewHolder(InflateViewForHolder(parent, Layout.list_settings_selectable_item, bindingContext), bindingContext);
            }

            return base.OnCreateViewHolder(parent, viewType);
        }
    }
}
