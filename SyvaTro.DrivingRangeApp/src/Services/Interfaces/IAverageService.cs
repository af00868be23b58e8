/*
 * Computes stroke averages overall or grouped per club, by object or id, builds dispersion
 * ellipses per club group for total or, with isCarry, carry, and can be reset or reloaded from a
 * new stroke set.
 */
using System.Collections.Generic;
using SyvaTro.AppCore.Extensions.DispersionEllipses;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.DrivingRangeApp.Extensions.Collections;
using SyvaTro.DrivingRangeApp.Models.Strokes;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    public interface IAverageService
    {
        AverageLeaf GetGroupedAverages(Club club);
        AverageLeaf GetGroupedAveragesById(string clubId);
        AverageLeaf GetAverages();
        void ResetAverages();
        IEnumerable<QuavitoDispersionEllipse> GetDispersionEllipseForClubGroup(Club club, bool isCarry = false);
        void ReloadStrokes(IEnumerable<StrokeWrapper> strokes);
    }
}
