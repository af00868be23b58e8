/*
 * Declares a join event whose argument is the local PlayerJoinedEventArgs, which extends the API
 * join arguments with an IsReplay flag.
 */
using System;
using SyvaTro.Api.Range.Abstractions.Models.Activity.Events;
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Models.Events.Activity
{
    public class PlayerJoinedEvent : TacPubSubEvent<PlayerJoinedEventArgs> { }

    public class PlayerJoinedEventArgs : Api.Range.Abstractions.Models.Activity.Events.PlayerJoinedActivityEventArgs
    {
        public bool IsReplay { get; set; }
    }
}
