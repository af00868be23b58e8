/*
 * Lays out the practice club bag list, where a single model type fills both header rows and club
 * rows; the layout id doubles as the view type.
 */
using System;
using MvvmCross.DroidX.RecyclerView.ItemTemplates;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Models.Clubs;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.TemplateSelectors
{
  public class PracticeClubBagTemplateSelector: IMvxTemplateSelector
  {
    public int ItemTemplateId { get; set; }

    public int GetItemViewType(object forItemObject)
    {
      if (forItemObject is BagClubModel bagClubModel)
      {
        // The header flag alone decides between the header layout and the club cell layout for the
        // same model.
        if (bagClubModel.IsHeaderItem)
          return Resource.Layout.club_bag_menu_header;

        return Resource.Layout.club_bag_menu_cell;
      }
      // Items that are not BagClubModel, including null, throw rather than getting a fallback
      // layout.
      throw new ArgumentOutOfRangeException(nameof(forItemObject), "Undefined model type!");
    }

    public int GetItemLayoutId(int fromViewType)
    {
      return fromViewType;
    }
  }
}
