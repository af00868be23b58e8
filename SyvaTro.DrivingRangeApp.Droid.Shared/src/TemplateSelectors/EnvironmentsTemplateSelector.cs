/*
 * Maps debugging environment list items to RecyclerView layouts: each item's view type is the
 * layout resource id itself, so GetItemLayoutId only hands that id back unchanged.
 */
using System;
using System.Collections.Generic;
using MvvmCross.DroidX.RecyclerView.ItemTemplates;
using SyvaTro.DrivingRangeApp.Debugging.Models;
using Environment = SyvaTro.DrivingRangeApp.Debugging.Models.Environment;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.TemplateSelectors
{
  public class EnvironmentsTemplateSelector : IMvxTemplateSelector
  {
    public int ItemTemplateId { get; set; }

    public int GetItemLayoutId(int fromViewType)
    {
      return fromViewType;
    }

    private readonly Dictionary<Type, int> _itemsTypeDictionary = new Dictionary<Type, int>
    {
      [typeof(EnvironmentGroup)] = Resource.Layout.Debugging_Environment_Group,
      [typeof(Environment)] = Resource.Layout.Debugging_Environment_Item
    };

    // 1:M (category: item)
    public int GetItemViewType(object forItemObject)
    {
      // The lookup uses the item's exact runtime type, so a subclass of either key, or any other
      // type, throws KeyNotFoundException instead of getting a layout.
      return _itemsTypeDictionary[forItemObject.GetType()];
    }
  }
}
