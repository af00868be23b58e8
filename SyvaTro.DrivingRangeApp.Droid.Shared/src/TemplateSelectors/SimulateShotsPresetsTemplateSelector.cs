/*
 * Gives the debugging simulate-shot preset list its single item layout, looked up by the item's
 * runtime type; the layout id also serves as the view type.
 */
using System;
using System.Collections.Generic;
using MvvmCross.DroidX.RecyclerView.ItemTemplates;
using SyvaTro.DrivingRangeApp.Debugging.Models;
using Environment = SyvaTro.DrivingRangeApp.Debugging.Models.Environment;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.TemplateSelectors
{
  public class SimulateShotsPresetsTemplateSelector : IMvxTemplateSelector
  {
    public int ItemTemplateId { get; set; }

    public int GetItemLayoutId(int fromViewType)
    {
      return fromViewType;
    }

    private readonly Dictionary<Type, int> _itemsTypeDictionary = new Dictionary<Type, int>
    {
      [typeof(SimulateShotPreset)] = Resource.Layout.debugging_simulateshot_preset_item
    };

    public int GetItemViewType(object forItemObject)
    {
      // Exact type match only: a subclass of SimulateShotPreset or any other object throws
      // KeyNotFoundException.
      return _itemsTypeDictionary[forItemObject.GetType()];
    }
  }
}
