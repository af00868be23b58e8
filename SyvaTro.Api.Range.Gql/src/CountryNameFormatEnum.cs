/*
 * Picks whether a country name is given in English or natively.
 */
namespace SyvaTro.Api.Range.Gql
{
    public enum CountryNameFormatEnum
    {
        ENGLISH_NAME,
        NATIVE_NAME,
    }
}
