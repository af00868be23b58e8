/*
 * A Bullseye variant that keeps all of BullsEyeGame's scoring and changes only the lobby view
 * model and the leaderboard tag attached to its records.
 */
using System;
using System.Collections.Generic;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Helpers;
using SyvaTro.DrivingRangeApp.Models.Activity;
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;
using SyvaTro.DrivingRangeApp.ViewModels.Championship;

namespace SyvaTro.DrivingRangeApp.Models.Games.Templates
{
    public class BullsEyeChampionship : BullsEyeGame
    {
        public override Type LobbyViewModelType => typeof(BullseyeChampionshipRulesViewModel);

        public BullsEyeChampionship()
        {
            // Replaces the base class's empty tag array with a single championship tag, so records
            // from this variant carry it.
            Tags = new List<LeaderboardRecordTag>()
            {
                new LeaderboardRecordTag()
                {
                    Id = "urn:syvatro:dr:bulls-eye-championship:1",
                    Type = "Game",
                    Name = "Bullseye Championship 2021"
                }
            };
        }
    }
}
