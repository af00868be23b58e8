namespace SyvaTro.DrivingRangeApp.ViewModels.Practice.Numbers
{
    /// <summary>
    /// A numbers tile is either plain, the selected one, or disabled while another is selected.
    /// </summary>
    public enum ParameterTileState
    {
        None,
        Selected,
        Disabled
    }
}
