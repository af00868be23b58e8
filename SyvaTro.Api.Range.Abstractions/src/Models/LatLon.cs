/*
 * Holds a world position as latitude, longitude and altitude, with a horizontal accuracy value.
 */
using System;

namespace SyvaTro.Api.Range.Abstractions.Models
{
    public class LatLon
    {
        public double Altitude { get; set; }
        public double Lat { get; set; }
        public double Lon { get; set; }
        public double HorizontalAccuracy { get; set; }
    }
}
