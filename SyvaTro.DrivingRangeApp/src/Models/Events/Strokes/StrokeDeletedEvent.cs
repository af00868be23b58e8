/*
 * Declares a stroke-deleted pub-sub event whose payload is a Guid.
 */
using System;
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.DrivingRangeApp.Models.Events.Strokes
{
    public class StrokeDeletedEvent : TacPubSubEvent<Guid>
    {
    }
}
