/*
 * Empty subclass; anything it stores lives in the inherited ExtensibleData members.
 */
namespace SyvaTro.Api.Data
{
    public class LicenseStatus : ExtensibleData
    {
    }
}
