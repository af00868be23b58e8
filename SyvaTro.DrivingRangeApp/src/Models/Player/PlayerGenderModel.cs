namespace SyvaTro.DrivingRangeApp.Models.Player;

/// <summary>
/// Gender selection list item model.
/// </summary>
public class PlayerGenderModel
{
    /// <summary>
    /// Male gender
    /// </summary>
    public const string Male = "male";

    /// <summary>
    /// Female gender
    /// </summary>
    public const string Female = "female";

    /// <summary>
    /// Gender code.
    /// </summary>
    public string Code { get; set; }

    /// <summary>
    /// Gender text.
    /// </summary>
    public string Text { get; set; }

    /// <summary>
    /// Overrides ToString method to display this item text inn the list picker.
    /// </summary>
    /// <returns>Text</returns>
    public override string ToString()
    {
        // The picker shows this text. A null Text shows as an empty entry.
        return Text;
    }
}
