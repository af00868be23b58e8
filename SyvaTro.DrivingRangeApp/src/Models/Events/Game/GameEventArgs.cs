/*
 * Abstract base for game event arguments, through which every subclass inherits the GameId string.
 */
using System;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.DrivingRangeApp.Models.Games;

namespace SyvaTro.DrivingRangeApp.Models.Events.Game
{
    public abstract class GameEventArgs
    {
        public String GameId { get; set; }
    }
}
