/*
 * Holds four HTTP method names as const strings, so their values are compiled into each assembly
 * that reads them.
 */
namespace SyvaTro.Api.Range.Abstractions.Extensions
{
    public static class HttpRequestType
    {
        public const string Post = "POST";
        public const string Delete = "DELETE";
        public const string Get = "GET";
        public const string Put = "PUT";
    }
}
