using System.Numerics;
using SyvaTro.Api.Range.Abstractions.Models;

namespace SyvaTro.AppCore.Golf.Extensions
{
    public static class SiteCoordinateExtensions
    {
        /// <summary>
        /// Site coordinates are doubles; the vector keeps them as floats.
        /// </summary>
        public static Vector3 ToVector(this SiteCoordinate siteCoordinate)
        {
            return new Vector3((float)siteCoordinate.X, (float)siteCoordinate.Y, (float)siteCoordinate.Z);
        }
    }
}
