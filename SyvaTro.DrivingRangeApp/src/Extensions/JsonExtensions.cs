/*
 * A token counts as empty when it is null, a JSON null, an empty string, or an array or object
 * without children. Numbers and booleans never do.
 */
using Newtonsoft.Json.Linq;

namespace SyvaTro.DrivingRangeApp.Extensions
{
    public static class JsonExtensions
    {
        public static bool IsNullOrEmpty(this JToken token)
        {
            return token == null
                   || token.Type == JTokenType.Array && !token.HasValues
                   || token.Type == JTokenType.Object && !token.HasValues
                   || token.Type == JTokenType.String && token.ToString() == string.Empty
                   || token.Type == JTokenType.Null;
        }
    }
}
