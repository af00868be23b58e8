/*
 * Chooses a list row layout for bag items: header and info BagClubModel items get their own cells,
 * and everything else, including objects of other types, gets the club cell; the layout id also
 * serves as the view type.
 */
using MvvmCross.DroidX.RecyclerView.ItemTemplates;

using SyvaTro.DrivingRangeApp.Models.Clubs;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.TemplateSelectors
{
    public class PlayerMyBagTemplateSelector : IMvxTemplateSelector
    {
        public int ItemTemplateId { get; set; }

        public int GetItemViewType(object forItemObject)
        {
            var item = forItemObject as BagClubModel;
            if (item != null)
            {
                // Header is checked first, so an item flagged as both header and info uses the
                // title cell.
                if (item.IsHeaderItem) return Resource.Layout.playermybag_title_cell;
                if (item.IsInfoItem) return Resource.Layout.playermybag_info_cell;
            }
            
            return Resource.Layout.playermybag_club_cell;
        }

        public int GetItemLayoutId(int fromViewType)
        {
            return fromViewType;
        }
    }
}
