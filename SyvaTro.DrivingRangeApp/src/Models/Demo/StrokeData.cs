/*
 * Wraps the list of strokes, which stays null until it is assigned.
 */
using System.Collections.Generic;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.DrivingRangeApp.Models.Strokes;

namespace SyvaTro.DrivingRangeApp.Models.Demo
{
    public class StrokeData
    {
        public List<Stroke> Strokes { get; set; }
    }
}
