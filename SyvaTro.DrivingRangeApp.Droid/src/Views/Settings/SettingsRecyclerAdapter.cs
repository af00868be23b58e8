/*
 * Adapter for the main settings list. It wraps the bound items with an optional header row at the
 * top and a footer row at the end that is always present. GetItemViewType labels those two extra
 * positions with their layout ids, and ItemCount adds one or two rows to the source count.
 * GetItemsSourcePosition moves view positions back by one when there is a header, so data rows
 * still map to the right item. OnCreateViewHolder turns each layout id into the matching view
 * holder type.
 */
using System;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.Extensions;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyvaTro.DrivingRangeApp.ViewModels.Settings;
using SyvaTro.DrivingRangeApp.Droid.Views.Settings.Cells;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Settings
{
    public class SettingsRecyclerAdapter : MvxRecyclerAdapter
    {
        /// <summary>
        /// Used only as the data context of the header and footer rows.
        /// </summary>
        private readonly SettingsViewModel _viewModel;

        private const int HeaderId = Resource.Layout.item_settings_header;
        private const int FooterId = Resource.Layout.item_settings_footer;

        public SettingsRecyclerAdapter(IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        public SettingsRecyclerAdapter(IMvxAndroidBindingContext bindingContext, SettingsViewModel viewModel)
            : base(bindingContext)
        {
            _viewModel = viewModel;
        }

        /// <summary>
        /// Changing this flag changes the count, the view types and the position mapping;
        /// SettingsView binds it to the signed-in state.
        /// </summary>
        public bool HasHeader { get; set;}

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each row gets its own binding context built on the adapter's inflater holder.
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);

            var view = InflateViewForHolder(parent, viewType, bindingContext);

            // Ids other than header and footer come from base.GetItemViewType, that is, from the
            // item template selector; any id not listed here throws.
            switch (viewType)
            {
                case Resource.Layout.item_preference_category:
                    return new SettingsSectionHeaderViewHolder(view, bindingContext);
                case Resource.Layout.item_toggle_setting:
                    return new SettingsToggleViewHolder(view, bindingContext);
                case Resource.Layout.item_settings_sign_out:
                    return new SettingsSignOutViewHolder(view, bindingContext);
                case Resource.Layout.item_settings:
                    return new SettingsItemViewHolder(view, bindingContext);
                case Resource.Layout.item_settings_header:
                    // Header and footer bind to the settings view model itself rather than to a
                    // list item.
                    return new SettingsHeaderViewHolder(view, new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder, _viewModel));
                case Resource.Layout.item_settings_footer:
                    return new SettingsFooterViewHolder(view, new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder, _viewModel));
                default:
                    throw new ArgumentOutOfRangeException(nameof(viewType), "Undefined model type!");
            }
        }

        public override int GetItemViewType(int position)
        {
            // The header is checked first. With a header and an empty source (count 2), position 0
            // is the header and 1 is the footer. Without a header, position 0 of an empty list is
            // the footer.
            if (HasHeader && position == 0)
            {
                return HeaderId;
            }

            if (position == ItemCount - 1)
            {
                return FooterId;
            }

            return base.GetItemViewType(position);
        }

        /// <summary>
        /// Example: with 3 items and a header there are 5 rows: the header at 0, the items at 1–3
        /// and the footer at 4.
        /// </summary>
        public override int ItemCount => !HasHeader ? ItemsSource.Count() + 1 : ItemsSource.Count() + 2;

        protected override int GetItemsSourcePosition(int viewPosition)
        {
            if (!HasHeader)
            {
                return base.GetItemsSourcePosition(viewPosition);
            }

            // With a header, view position 1 maps to one less than the base mapping, which is the
            // first source item.
            return base.GetItemsSourcePosition(viewPosition) - 1;
        }
    }
}
