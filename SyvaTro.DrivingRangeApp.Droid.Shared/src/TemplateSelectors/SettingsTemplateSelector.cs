/*
 * Maps each settings row model to its layout, using the layout resource id as the RecyclerView
 * view type so GetItemLayoutId can return it directly.
 */
using System;
using MvvmCross.DroidX.RecyclerView.ItemTemplates;
using SyvaTro.DrivingRangeApp.Models.Settings.SettingsModels;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.TemplateSelectors
{
  public class SettingsTemplateSelector : IMvxTemplateSelector
  {
    public int GetItemViewType(object forItemObject)
    {
      if (forItemObject is SettingsHeaderModel)
        return Resource.Layout.view_settings_header;

      if (forItemObject is SettingsSignOutModel)
        return Resource.Layout.settings_signout_cell;

      if (forItemObject is SettingsToggleModel)
        return Resource.Layout.view_settings_switch;

      // SettingsItemModel is tested after the sign-out and toggle models, so if either derives
      // from it, it still gets its own layout.
      if (forItemObject is SettingsItemModel)
        return Resource.Layout.view_settings_item;

      // Null and unlisted types throw, so every row must match one of the four models.
      throw new ArgumentOutOfRangeException(nameof(forItemObject), "Undefined model type!");
    }

    public int GetItemLayoutId(int fromViewType)
    {
      return fromViewType;
    }

    public int ItemTemplateId { get; set; }
  }
}
