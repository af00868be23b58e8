/*
 * Stroke wrapper that adds a target identifier to a ProStrokeWrapper built from a pro measurement
 * and a stroke, passing false as the first base argument.
 */
using System;
using SyvaTro.Api.Range.Abstractions.Data;

namespace SyvaTro.DrivingRangeApp.Models.Strokes
{
    public class TestCenterCombineStrokeWrapper : ProStrokeWrapper
    {
        public Guid TargetId { get; }

        public TestCenterCombineStrokeWrapper(ProMeasurement proBallMeasurement, ProStroke stroke, Guid targetId) : base(
            false, proBallMeasurement, stroke)
        {
            this.TargetId = targetId;
        }

    }
}
