/*
 * Password policy: a minimum length plus flags for the character kinds a password must contain.
 */
namespace SyvaTro.Api.Range.Abstractions.Models.Account
{
    public class PasswordRules
    {
        public int RequiredLength { get; set; }
        public bool RequireNonAlphanumeric { get; set; }
        public bool RequireLowercase { get; set; }
        public bool RequireUppercase { get; set; }
        public bool RequireDigit { get; set; }
    }
}
