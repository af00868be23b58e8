namespace SyvaTro.DrivingRangeApp.Models.Player;

using System.Collections.Generic;

/// <summary>
/// Hnadicap selection list item model.
/// </summary>
public class PlayerHandicapModel
{
    /// <summary>
    /// Handicap text.
    /// </summary>
    public string Text { get; set; }

    /// <summary>
    /// Handicap value.
    /// </summary>
    public double Value { get; set; }

    /// <summary>
    /// Shows if the number is negative.
    /// </summary>
    public bool IsNegative { get; set; }

    /// <summary>
    /// Handicap sub list.
    /// </summary>
    public List<PlayerHandicapSubModel> SubModels { get; set; }
}

/// <summary>
/// Hnadicap selection sub list item model.
/// </summary>
public class PlayerHandicapSubModel
{
    /// <summary>
    /// Handicap text.
    /// </summary>
    public string Text { get; set; }

    /// <summary>
    /// Handicap value.
    /// </summary>
    public double Value { get; set; }
}
