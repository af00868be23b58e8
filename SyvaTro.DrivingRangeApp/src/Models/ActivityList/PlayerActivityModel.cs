/*
 * Flat display record for one entry in a player's activity list. Scores, par offset, month and day
 * are held as preformatted strings. Id starts as an empty string, while the other strings start as
 * null.
 */
using SyvaTro.Api.Range.Gql;
using SyvaTro.DrivingRangeApp.Constants;

namespace SyvaTro.DrivingRangeApp.Models.ActivityList;

public class PlayerActivityModel
{
    public string Id { get; set; } = string.Empty;
    public string Title { get; set; }
    public ActivityKind ActivityKind { get; set; }
    public ActivityType ActivityType { get; set; }
    public string ThumbnailImageUrl { get; set; }
    public string ActivityTypeDescription { get; set; }
    public string TotalScore { get; set; }
    public string TotalScoreDescription { get; set; }
    public string OverUnderPar { get; set; }
    public string Month { get; set; }
    public string Day { get; set; }
    public string VideoUrl { get; set; }
    public bool IsTournament { get; set; }
    public bool IsScreenCast { get; set; }
}
