/*
 * Declares the DevicePlatform enum in the SyvaTro.Api.Range.Gql.Models namespace.
 */
namespace SyvaTro.Api.Range.Gql.Models
{
    public enum DevicePlatform
    {
    }
}
