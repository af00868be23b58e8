/*
 * Derives new Link instances from an existing one, either by expanding its URI template with named
 * values or by merging extra query parameters into its Href. The input link is never modified;
 * each method builds a fresh Link that copies Method. Both query methods parse the existing query
 * with HttpUtility and rebuild it through UriBuilder. The dictionary overload replaces values for
 * existing keys, while the tuple overload keeps every existing value and appends.
 */
using System;
using System.Collections.Generic;
using DoLess.UriTemplates;
using SyvaTro.Api.Range.Abstractions.Models;

namespace SyvaTro.Api.Range.Extensions
{
    public static class LinkExtensions
    {
        public static Link TemplateWithParameters(this Link link, Dictionary<string, string> parameters)
        {
            // Only templated links can be expanded; the result is marked non-templated because its
            // Href is now a concrete URI.
            if (!link.Templated)
            {
                throw new ArgumentException("Link is not templated");
            }
            var template = UriTemplate.For(link.Href, true);

            foreach (var kv in parameters)
            {
                template.WithParameter(kv.Key, kv.Value);
            }

            return new Link()
            {
                Method = link.Method,
                Href = template.ExpandToString(),
                Templated = false
            };
        }
        
        public static Link AddOrUpdateQueryParameters(this Link link, IDictionary<string, string> parameters)
        {
            var builder = new UriBuilder(link.Href);
            var collectionFromQuery = System.Web.HttpUtility.ParseQueryString(builder.Query);

            foreach (var kv in parameters)
            {
                // The indexer replaces every existing value for the key, so "?p=1&q=2" with
                // {p:"3"} becomes "p=3&q=2"; new keys are added at the end.
                collectionFromQuery[kv.Key] = kv.Value;
            }
            builder.Query = collectionFromQuery.ToString();

            return new Link()
            {
                Method = link.Method,
                Href = builder.Uri.AbsoluteUri,
                Templated =  link.Templated
            };

        }
        
        public static Link AddOrUpdateQueryParameters(this Link link, IEnumerable<(string, string)> parameters)
        {
            var builder = new UriBuilder(link.Href);
            var collectionFromQuery = System.Web.HttpUtility.ParseQueryString(builder.Query);

            var sb = new System.Text.StringBuilder();
            // Every value of every existing key is re-emitted, then each new pair is appended, so
            // duplicate keys are kept. For example, "?a=1" plus [("a","2"),("b","x y")] gives
            // "a=1&a=2&b=x+y". If both sets are empty, the query is left untouched.
            foreach (var existingParameter in collectionFromQuery.AllKeys)
            {
                foreach (var existingValue in collectionFromQuery.GetValues(existingParameter))
                {
                    sb.Append("&" + existingParameter + "=" + System.Web.HttpUtility.UrlEncode(existingValue));
                }
            }
            
            foreach (var newParameter in parameters)
            {
                sb.Append("&" + newParameter.Item1 + "=" + System.Web.HttpUtility.UrlEncode(newParameter.Item2));
            }

            var joinedQuery = sb.ToString();
            if (!string.IsNullOrEmpty(joinedQuery))
            {
                builder.Query = "?" + joinedQuery.Substring(1); // we like a leading '?' and to strip a leading '&'
            }

            return new Link()
            {
                Method = link.Method,
                Href = builder.Uri.AbsoluteUri,
                Templated =  link.Templated
            };
        }
    }
}
