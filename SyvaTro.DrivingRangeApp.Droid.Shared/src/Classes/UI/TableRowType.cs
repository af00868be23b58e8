/*
 * Kinds of table row: column titles and units, data, average, consistency and dummy rows.
 */
namespace SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI
{
 public enum TableRowType
 {
  ColumnTitles,
  ColumnUnits,
  Data,
  AverageItem,
  ConsistencyItem,
  Dummy
 }
}
