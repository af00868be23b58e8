/*
 * Selects header or consent-item layouts for the profile consents list; the view type is the
 * layout resource id, which GetItemLayoutId returns unchanged.
 */
using System;
using MvvmCross.DroidX.RecyclerView.ItemTemplates;
using SyvaTro.DrivingRangeApp.Models.Settings.SettingsModels;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.TemplateSelectors
{
  public class ProfileConsentsTemplateSelector : IMvxTemplateSelector
  {
    public int ItemTemplateId { get; set; }

    public int GetItemViewType(object forItemObject)
    {
      if (forItemObject is SettingsHeaderModel)
        return Resource.Layout.profile_consent_header;

      if (forItemObject is SettingsConsentItemModel)
        return Resource.Layout.profile_consent_item;

      // Null and any other model type throw here, so the list may hold only these two models.
      throw new ArgumentOutOfRangeException(nameof(forItemObject), "Undefined model type!");
    }

    public int GetItemLayoutId(int fromViewType)
    {
      return fromViewType;
    }
  }
}
