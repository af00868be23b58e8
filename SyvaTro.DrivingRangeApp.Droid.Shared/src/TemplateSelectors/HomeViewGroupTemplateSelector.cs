/*
 * Chooses the home screen layout for each nested HomeViewModel item type; the returned view type
 * is the layout resource id, and GetItemLayoutId passes it straight back.
 */
using SyvaTro.DrivingRangeApp.ViewModels.Home;
using MvvmCross.DroidX.RecyclerView.ItemTemplates;


namespace SyvaTro.DrivingRangeApp.Droid.Shared.TemplateSelectors
{
  public class HomeViewGroupTemplateSelector : IMvxTemplateSelector
  {
    public int ItemTemplateId { get; set; }

    public int GetItemLayoutId(int fromViewType)
    {
      return fromViewType;
    }

    public int GetItemViewType(object forItemObject)
    {
      // The checks run in order and the first match wins, so an item matching more than one type
      // gets the earliest layout listed.
      if (forItemObject is HomeViewModel.HeaderViewModel)
        return Resource.Layout.home_header_view;

      if (forItemObject is HomeViewModel.BullsEyeChampionshipItemViewModel)
        return Resource.Layout.home_bullseye_championship_view;

      if (forItemObject is HomeViewModel.TitleTileViewModel)
        return Resource.Layout.home_tile_view;

      if (forItemObject is HomeViewModel.GameTileViewModel)
        return Resource.Layout.home_game_view;

      if (forItemObject is HomeViewModel.ImageTileItemViewModel)
        return Resource.Layout.home_image_view;

      if (forItemObject is HomeViewModel.SubItemsItemViewModel)
        return Resource.Layout.home_subitems_view;

      // Any other item, and null, gets -1, which GetItemLayoutId then returns unchanged as the
      // layout id.
      return -1;
    }
  }
}
