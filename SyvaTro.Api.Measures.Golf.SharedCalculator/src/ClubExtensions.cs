/*
 * Maps each supported ClubType to a new ClubConfiguration in which StaticLoft is the only property
 * set, for callers that have a club type but no configuration of their own. The lookup is a single
 * switch. Each call builds a fresh object, so one caller can change its result without affecting
 * another's. Any enum value without a case, including an integer cast to ClubType, throws instead
 * of falling back to some loft.
 */
#region

using System;
using SyvaTro.SharedCalculator.Golf;

#endregion

namespace SyvaTro.Api.Measures.Golf.SharedCalculator
{
    public static class ClubExtensions
    {
        /// <summary>
        /// Example: ClubType.FourIron gives a configuration with StaticLoft 35.25 and ClubType.Pw35
        /// gives 35. Every other property keeps the value ClubConfiguration starts with.
        /// </summary>
        public static ClubConfiguration DefaultClubConfiguration(this ClubType clubType)
        {
            // A new instance is created per call rather than a shared cached one, so mutating the
            // returned configuration affects only that caller.
            var config = new ClubConfiguration();
            switch (clubType)
            {
                case ClubType.Driver:
                    config.StaticLoft = 16;
                    break;
                case ClubType.ThreeWood:
                    config.StaticLoft = 18;
                    break;
                case ClubType.FiveWood:
                    config.StaticLoft = 21;
                    break;
                case ClubType.SevenWood:
                    config.StaticLoft = 24;
                    break;
                case ClubType.NineWood:
                    config.StaticLoft = 27.2;
                    break;
                case ClubType.TwoIron:
                    config.StaticLoft = 31;
                    break;
                case ClubType.FourIron:
                    config.StaticLoft = 35.25;
                    break;
                case ClubType.SixIron:
                    config.StaticLoft = 39;
                    break;
                case ClubType.EightIron:
                    config.StaticLoft = 43;
                    break;
                // The Pw25 to Pw100 cases rise from 10.5 to 27 and are not in loft order with the
                // named clubs. Several share a loft with a wood, for example Pw85 and FiveWood
                // both give 21.
                case ClubType.Pw25:
                    config.StaticLoft = 10.5;
                    break;
                case ClubType.Pw45:
                    config.StaticLoft = 13;
                    break;
                case ClubType.Pw55:
                    config.StaticLoft = 15;
                    break;
                case ClubType.Pw65:
                    config.StaticLoft = 17;
                    break;
                case ClubType.Pw75:
                    config.StaticLoft = 19;
                    break;
                case ClubType.Pw85:
                    config.StaticLoft = 21;
                    break;
                case ClubType.Pw95:
                    config.StaticLoft = 24;
                    break;
                case ClubType.Pw100:
                    config.StaticLoft = 27;
                    break;
                case ClubType.PitchingWedge:
                    config.StaticLoft = 29;
                    break;
                case ClubType.GapWedge:
                    config.StaticLoft = 47;
                    break;
                case ClubType.LobWedge:
                    config.StaticLoft = 55;
                    break;
                case ClubType.SandWedge:
                    config.StaticLoft = 60;
                    break;
                // LW50 through LW60 set the loft to the number in the name, so LW60 and SandWedge
                // both give 60.
                case ClubType.LW50:
                    config.StaticLoft = 50;
                    break;
                case ClubType.LW52:
                    config.StaticLoft = 52;
                    break;
                case ClubType.LW54:
                    config.StaticLoft = 54;
                    break;
                case ClubType.LW56:
                    config.StaticLoft = 56;
                    break;
                case ClubType.LW58:
                    config.StaticLoft = 58;
                    break;
                case ClubType.LW60:
                    config.StaticLoft = 60;
                    break;
                // Pw16 through Pw43 mostly repeat the wood and iron lofts, with Pw16 matching
                // Driver at 16 and Pw31 matching TwoIron at 31. Two differ: Pw27 gives 27 where
                // NineWood gives 27.2, and Pw35 gives 35 where FourIron gives 35.25. Changing one
                // of a pair leaves the other as it is.
                case ClubType.Pw16:
                    config.StaticLoft = 16;
                    break;
                case ClubType.Pw18:
                    config.StaticLoft = 18;
                    break;
                case ClubType.Pw21:
                    config.StaticLoft = 21;
                    break;
                case ClubType.Pw24:
                    config.StaticLoft = 24;
                    break;
                case ClubType.Pw27:
                    config.StaticLoft = 27;
                    break;
                case ClubType.Pw31:
                    config.StaticLoft = 31;
                    break;
                case ClubType.Pw35:
                    config.StaticLoft = 35;
                    break;
                case ClubType.Pw39:
                    config.StaticLoft = 39;
                    break;
                case ClubType.Pw43:
                    config.StaticLoft = 43;
                    break;
                // Any ClubType member without a case above lands here and throws
                // ArgumentOutOfRangeException carrying the offending value.
                default:
                    throw new ArgumentOutOfRangeException(nameof(clubType), clubType, null);
            }
            return config;
        }
    }
}
