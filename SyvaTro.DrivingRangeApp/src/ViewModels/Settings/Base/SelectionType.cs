/*
 * Two values: picking a single entry, or picking several.
 */
namespace SyvaTro.DrivingRangeApp.ViewModels.Settings.Base
{
    public enum SelectionType
    {
        SingleSelection,
        MultiSelection
    }
}
