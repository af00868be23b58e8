namespace SyvaTro.DrivingRangeApp.Models.Facility
{
    /// <summary>
    /// What a facility contact button does when tapped.
    /// </summary>
    public enum FacilityContactMethodKind
    {
        Unknown,
        Address,
        Email,
        PhoneNumber,
        ShopPhoneNumber,
        Website
    }
}
