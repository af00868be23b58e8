namespace SyvaTro.DrivingRangeApp.ViewModels.Facility
{
    /// <summary>
    /// What the facility tab shows: the plain logo, a demo range, or a real facility.
    /// </summary>
    public enum FacilityModeEnum
    {
        Static,
        Demo,
        Real
    }
}
