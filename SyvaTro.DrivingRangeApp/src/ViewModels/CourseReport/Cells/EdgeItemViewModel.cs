/*
 * Read-only display text for the score card's edge columns. It is built either from integers
 * turned into strings, or from ready-made text with a player colour and a last-player flag.
 */
using System.Drawing;

namespace SyvaTro.DrivingRangeApp.ViewModels.CourseReport.Cells;

public class EdgeItemViewModel
{
    public EdgeItemViewModel(int value, int? subValue = null)
    {
        Value = value.ToString();
        // A missing sub value becomes an empty string, so (72) gives Value "72" and SubValue "".
        SubValue = subValue.HasValue ? subValue.Value.ToString() : string.Empty;
    }

    public EdgeItemViewModel(Color playerColor, string value, bool isLastPlayer, string subValue = "")
    {
        Value = value;
        SubValue = subValue;
        IsLastPlayer = isLastPlayer;
        PlayerColor = playerColor;
    }

    public string Value { get; }

    public string SubValue { get; }

    public Color PlayerColor { get; }

    public bool IsLastPlayer { get; }
}
