/*
 * Converts site coordinates to and from vectors and lists, and measures straight-line distance in
 * three dimensions with height included.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using SyvaTro.Api.Range.Abstractions.Models;

namespace SyvaTro.DrivingRangeApp.Extensions
{
    public static class SiteCoordinateExtensions
    {
        /// <summary>
        /// Converts <see cref="SiteCoordinate"/> to <see cref="Vector3"/>.
        /// </summary>
        /// <param name="sc">SiteCoordinate to convert</param>
        /// <returns>Converted Vector3</returns>
        public static Vector3 ToVector3(this SiteCoordinate sc)
        {
            // Narrowing from double to float loses precision on large coordinates.
            return new Vector3((float)sc.X, (float)sc.Y, (float)sc.Z);
        }

        public static SiteCoordinate ToSiteCoordinate(this Vector3 vector3)
        {
            return new SiteCoordinate
            {
                X = vector3.X,
                Y = vector3.Y,
                Z = vector3.Z,
            };
        }

        public static float DistanceToBay(this SiteCoordinate sc, Bay bay)
        {
            // A null bay or bay location returns 0, the same value as a coordinate standing on the
            // bay.
            if (bay?.SiteLocation == null)
            {
                return 0;
            }

            return ToVector3(sc).DistanceTo(bay.SiteLocation.ToVector3());
        }

        public static float DistanceTo(this Vector3 from, Vector3 to)
        {
            // For example, (0,0,0) to (3,0,4) gives 5. Unlike BayExtensions, this includes Y, the
            // height.
            float xDiff = from.X - to.X, yDiff = from.Y - to.Y, zDiff = from.Z - to.Z;
            return MathF.Sqrt(xDiff * xDiff + yDiff * yDiff + zDiff * zDiff);
        }

        public static List<double> ToList(this SiteCoordinate sc)
        {
            // Components are in X, Y, Z order, as in ToArray.
            return new() { sc.X, sc.Y, sc.Z };
        }

        public static double[] ToArray(this SiteCoordinate sc)
        {
            return new [] { sc.X, sc.Y, sc.Z };
        }
    }
}
