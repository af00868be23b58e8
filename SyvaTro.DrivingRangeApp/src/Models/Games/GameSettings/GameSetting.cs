/*
 * Rebuilds a setting from its stored key and selected value, and defines the keys that each
 * setting reports as its GameSettingId.
 */
using System;

namespace SyvaTro.DrivingRangeApp.Models.Games.GameSettings
{
    public static class GameSettingFactory
    {
        public static IGameSetting GameSettingFromKey(string key, object selectedValue)
        {
            switch (key)
            {
                case GameSettingIds.DistanceTypeV1:
                    // A non-string value throws InvalidCastException; null, or an unknown string,
                    // leaves nothing selected.
                    return new GameDistanceOption((string) selectedValue); 
                case GameSettingIds.RoundNumberSettingV1:
                    // Convert.ToInt32 turns a long or a string such as "5" into the int the
                    // options hold, so Equals can match. Null becomes 0, which matches no option.
                    return new GameRoundNumberOption(Convert.ToInt32(selectedValue));
                case GameSettingIds.ShotsPerRoundSettingV1:
                    return new GameShotsPerRoundOption(Convert.ToInt32(selectedValue));
                default: return null;
            }
        }
    }
    
    public class GameSettingIds
    {
        public const string DistanceTypeV1 = "TM_1_DistanceSetting";
        public const string RoundNumberSettingV1 = "TM_1_RoundNumberSetting";
        public const string ShotsPerRoundSettingV1 = "TM_1_ShotsPerRoundSetting";
    }
}
