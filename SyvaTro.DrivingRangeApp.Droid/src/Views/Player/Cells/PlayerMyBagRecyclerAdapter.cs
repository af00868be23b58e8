/*
 * Lists the bag's clubs under a single header row by shifting every position by one. ItemCount
 * adds the header, GetItemViewType reports HEADER_TYPE for position 0, OnCreateViewHolder builds
 * the header holder from the view model and club holders from the club layout, and GetItem
 * converts a list position to a source index.
 */
using Android.Runtime;
using Android.Views;

using SyvaTro.DrivingRangeApp.Droid.Shared.Shared.Classes;
using SyvaTro.DrivingRangeApp.ViewModels.Player;

using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;

using AndroidX.RecyclerView.Widget;

using Android.Widget;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Player.Cells
{
    public class PlayerMyBagRecyclerAdapter : MvxRecyclerAdapter
    {
        /// <summary>
        /// Zero cannot clash with the layout resource ids used as the other view types, since
        /// Android resource ids are never zero.
        /// </summary>
        private const int HEADER_TYPE = 0;

        private PlayerMyBagOverViewModel _viewModel;

        public PlayerMyBagRecyclerAdapter(IMvxAndroidBindingContext bindingContext,
                                          PlayerMyBagOverViewModel viewModel) : base(bindingContext)
        {
            _viewModel = viewModel;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            if (viewType == HEADER_TYPE)
            {
                var bindingContext = new MvxAndroidBindingContext(parent.Context, this.BindingContext.LayoutInflaterHolder, null);
                return new PlayerMyBagHeaderViewHolder(this.BindingContext.LayoutInflaterHolder.LayoutInflater
                    .Inflate(Resource.Layout.my_bag_overview_header_item, parent, false), 
                    bindingContext, _viewModel);
            }
            
            if (viewType == Resource.Layout.my_bag_overview_club_item)
            {
                var bindingContext = new MvxAndroidBindingContext(parent.Context, this.BindingContext.LayoutInflaterHolder, null);
                return new PlayerMyBagClubViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext);
            }
            
            return base.OnCreateViewHolder(parent, viewType);
        }

        public override object GetItem(int viewPosition)
        {
            // It's off 1 since the recyclerview is RecyclerView index
            return base.GetItem(viewPosition > 0 ? viewPosition - 1 : 0);
        }

        public override int ItemCount => base.ItemCount + 1; // +1 because of header

        public override int GetItemViewType(int position)
        {
            if(position == 0)
            {
                return HEADER_TYPE;
            }
            return base.GetItemViewType(position);
        }
    }
}
