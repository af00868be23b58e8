using System;
using System.Collections.Generic;

namespace SyvaTro.Api.Range.Abstractions.Models.LeaderBoard
{
    /// <summary>
    /// Filters for one leaderboard page; the server echoes it with its sort order in the response.
    /// Period is "Ever" when unset, and "Custom" needs both custom bounds.
    /// </summary>
    public class LeaderBoardQuery
    {
        public string PlayerId { get; set; }
        public string DefinitionId { get; set; }
        public string[] FacilityIds { get; set; }
        public string[] SiteIds { get; set; }
        public IEnumerable<string> ActivityTypes { get; set; }
        public string Period { get; set; }
        public DateTimeOffset? CustomPeriodFrom { get; set; }
        public DateTimeOffset? CustomPeriodTo { get; set; }
        public int? Take { get; set; }
        public int? Skip { get; set; }
        public bool? IncludeAnonymous { get; set; }
        public SortBy[] SortBy { get; set; }
    }
}
