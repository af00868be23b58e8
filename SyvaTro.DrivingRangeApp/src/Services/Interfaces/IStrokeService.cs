/*
 * Exposes the last stroke and a read-only list of wrapped strokes, and reloads them from raw
 * strokes.
 */
using System.Collections.Generic;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.DrivingRangeApp.Models.Strokes;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    public interface IStrokeService
    {
        StrokeWrapper LastStroke { get; }

        IReadOnlyList<StrokeWrapper> ListOfStrokes { get; }

        void ReloadStrokes(List<Stroke> strokes);
    }
}
