/*
 * Describes one page of results, with page number, page size, an optional page count and total; a
 * generic subclass adds the typed items.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using SyvaTro.Api.Range.Abstractions.Authentication;

namespace SyvaTro.Api.Range.Abstractions.Models
{
    public class PaginatedResponse : LinkObject
    {
        /// <summary>
        /// Json.NET still fills these private setters because the properties carry JsonProperty,
        /// and outside code cannot change the values afterwards.
        /// </summary>
        [JsonProperty("page")]
        public int Page { get; private set; }

        [JsonProperty("pageSize")]
        public int PageSize { get; private set; }

        [JsonProperty("pageCount")]
        public int? PageCount { get; private set; }

        [JsonProperty("total")]
        public long? Total { get; private set; }

        /// <summary>
        /// Unlike the paging fields, this has no JSON attribute and a public setter.
        /// </summary>
        public ILogin Login { get; set; }
    }

    public class PaginatedResponse<T> : PaginatedResponse
    {
        [JsonProperty("items")]
        public List<T> Items { get; set; }
    }
}
