/*
 * Holds an optional toolbar title and an optional player list for a players screen.
 */
#region

using System.Collections.Generic;

#endregion

namespace SyvaTro.DrivingRangeApp.Models.Friends;

public record PlayersState(string? ToolbarText = null, IEnumerable<Friend>? Players = null);
