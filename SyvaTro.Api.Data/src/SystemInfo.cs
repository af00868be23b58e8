/*
 * Extends ExtensibleData with a single SerialNumber string, stored without any checks.
 */
namespace SyvaTro.Api.Data
{
    public class SystemInfo : ExtensibleData
    {
        public string SerialNumber { get; set; }
    }
}
