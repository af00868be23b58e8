/*
 * Categories for measure properties; the numeric values follow declaration order, from Launch as 0
 * to Club as 9.
 */
namespace SyvaTro.Api.Measures
{
    public enum MeasureCategory
    {
        Launch,
        Flight,
        Landing,
        RadarInfo,
        Hit,
        Pitch,
        Roll,
        FieldGoal,
        Green,
        Club
    }
}
