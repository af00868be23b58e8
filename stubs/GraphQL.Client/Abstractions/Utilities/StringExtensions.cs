// Stands in for GraphQL.Client's string utilities (not served).
using System.Linq;

namespace GraphQL.Client.Abstractions.Utilities
{
    public static class StringExtensions
    {
        /// <summary>
        /// Each word, split at spaces, '_' and '-', gets a capital first letter, and the words are
        /// joined: "my friends" gives "MyFriends".
        /// </summary>
        public static string ToPascalCase(this string text)
            => string.Concat(text.Split(' ', '_', '-')
                .Where(word => word.Length > 0)
                .Select(word => char.ToUpperInvariant(word[0]) + word.Substring(1)));
    }
}
