/*
 * Declares a pub-sub event whose payload is a nullable Guid.
 */
using System;
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Models.Events.Strokes
{
    public class DispersionEllipseChangedEvent : TacPubSubEvent<Guid?>
    {
    }
}
