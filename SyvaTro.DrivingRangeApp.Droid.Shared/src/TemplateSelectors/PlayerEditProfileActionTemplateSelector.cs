/*
 * Picks the layout for each of the three edit-profile action models, using the layout resource id
 * as the view type so GetItemLayoutId can return it as is.
 */
using System;
using MvvmCross.DroidX.RecyclerView.ItemTemplates;
using SyvaTro.DrivingRangeApp.Models.Player;


namespace SyvaTro.DrivingRangeApp.Droid.Shared.TemplateSelectors
{
  public class PlayerEditProfileActionTemplateSelector : IMvxTemplateSelector
  {
    public int ItemTemplateId { get; set; }
    public int GetItemViewType(object forItemObject)
    {
      if (forItemObject is PlayerEditProfileActionModel.ListViewModel)
        return Resource.Layout.playereditprofile_action_list_viewholder;

      if (forItemObject is PlayerEditProfileActionModel.ButtonViewModel)
        return Resource.Layout.playereditprofile_action_button_viewholder;

      if (forItemObject is PlayerEditProfileActionModel.LabelViewModel)
        return Resource.Layout.playereditprofile_action_label_viewholder;

      // A null item also ends up here, because an `is` test is false for null, so every list entry
      // must be one of the three nested model types.
      throw new ArgumentOutOfRangeException(nameof(forItemObject), "Undefined model type!");
    }

    public int GetItemLayoutId(int fromViewType)
    {
      return fromViewType;
    }
  }
}
