/*
 * Describes a radar unit: its id, site position, orientation, base-station flag, name, serial
 * number and URI.
 */
using System;

namespace SyvaTro.Api.Range.Abstractions.Models
{
    public class Radar
    {
        public string Id { get; set; }

        public SiteCoordinate SitePosition { get; set; }

        public double Orientation { get; set; }

        public bool IsBaseStation { get; set; }

        public string Name { get; set; }

        public int SerialNumber { get; set; }

        public Uri Uri { get; set; }
    }
}
