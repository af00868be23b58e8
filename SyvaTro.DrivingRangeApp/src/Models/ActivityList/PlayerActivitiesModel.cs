/*
 * One page of player activities, plus whether a further page exists.
 */
using System.Collections.Generic;

namespace SyvaTro.DrivingRangeApp.Models.ActivityList;

public class PlayerActivitiesModel
{
    public bool HasNextPage { get; set; }
    public List<PlayerActivityModel> PlayerActivities { get; set; } = new();
}
