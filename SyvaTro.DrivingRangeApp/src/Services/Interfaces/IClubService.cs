/*
 * Gives each club a colour, exposes the selected club, translates club or shot names and records
 * the clubs in use.
 */
using System.Collections.Generic;
using System.Drawing;
using SyvaTro.Api.Range.Abstractions.Models;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    public interface IClubService
    {
        Color GetColor(Club club);
        Club CurrentSelectedClub { get; }
        string TranslateClub(string clubNameOrShotName);
        void SetUsedClubs(List<Club> clubs);
    }
}
