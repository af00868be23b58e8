/*
 * Data holder for one advert: company, logo as a URL or an untyped object, tint colour, placement
 * type and hole number.
 */
using System;

namespace IxtaNia.Api
{
    public class Advert
    {
        public string Company { get; set; }
        public string LogoUrl { get; set; }
        public object Logo { get; set; }
        public Color Color { get; set; }
        public AdvertType Type { get; set; }
        public int Hole { get; set; }
    }
}
