/*
 * Describes the API's current version and description, with hypermedia links inherited from
 * LinkObject.
 */
namespace SyvaTro.Api.Range.Abstractions.Models
{
    public class ApiInfo : LinkObject
    {
        public string CurrentVersion { get; set; }
        public string Description { get; set; }
    }
}
