/*
 * Ball models a player can pick, written to JSON by name, so stored JSON holds member names rather
 * than positions.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace IxtaNia.Api
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum BallType
    {
        None,
        PremiumBall,
        GenericThreeCore,
        GenericTwoCore,
        BudgetBall,
        OnCoreElixr,
        OnCoreAvant,
    }
}
