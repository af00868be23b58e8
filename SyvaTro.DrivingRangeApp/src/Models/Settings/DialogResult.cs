/*
 * Outcome of a dialog offering Delete or Cancel; Delete is 0, so an unset value reads as Delete.
 */
namespace SyvaTro.DrivingRangeApp.Models.Settings
{
    public enum DialogResult
    {
        Delete,
        Cancel,
    }
}
