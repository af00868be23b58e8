/*
 * Lists contact method kinds as lower snake_case strings, unlike the capitalized BayType
 * constants.
 */
namespace SyvaTro.Api.Range.Abstractions.Models
{
    public class SiteContactMethodType
    {
        public const string Address = "address";
        public const string PhoneNumber = "phone_number";
        public const string Email = "email";
        public const string ShopPhoneNumber = "shop_phone_number";
    }
}
