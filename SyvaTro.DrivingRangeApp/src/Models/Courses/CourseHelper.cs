/*
 * Static helpers used around course views. They pick which launch bay id from the course data to
 * use for a given bay and build a resolution id. They also format distances through the
 * measurement service and place distance marker overlays on a rendering. A dynamic bay, or a
 * static bay whose id no launch carries, is mapped to the nearest launch tagged as dynamic.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Numerics;
using SyvaTro.Api.Measures;
using SyvaTro.Api.Measures.Golf.Range;
using SyvaTro.Api.Measures.Units;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Overlays;
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;
using SyvaTro.DrivingRangeApp.Skia.Renderings;

namespace SyvaTro.DrivingRangeApp.Models.Courses
{
    public static class CourseHelper
    {
        #region Coordinate mapping in course

        /// <summary>
        /// Pairs a launch's bay id with its location, so that launches can be sorted by distance.
        /// </summary>
        private class Map
        {
            public string Id { get; set; }
            public Vector3 SiteCoordinate { get; set; }

            public float GetDistanceTo(SiteCoordinate siteLocation)
            {
                // The site coordinate's components are narrowed to float to match the Vector3 of
                // the launch.
                var vector3 = new Vector3((float)siteLocation.X, (float)siteLocation.Y, (float)siteLocation.Z);
                return SiteCoordinate.DistanceTo(vector3);
            }
        }

        public static string GetNearestDynamicBay(Course course, SiteCoordinate siteLocation)
        {
            // Keeps launches whose tag type contains "dynamic" in any letter case and sorts them
            // by distance to the given location. Because OrderBy is stable, ties go to the launch
            // that comes first in the course.
            var nearestLaunch = course.Launch.Where(x => x.Tags != null && x.Tags.Type != null && x.Tags.Type.ToLowerInvariant().Contains("dynamic")).Select(y => new Map { SiteCoordinate = y.SiteLocation, Id = y.Tags.BayId }).ToList().OrderBy(x => x.GetDistanceTo(siteLocation)).ToList().FirstOrDefault();
            // Gives an empty string when the course has no dynamic launch.
            return nearestLaunch?.Id ?? "";
        }

        #endregion



        #region CourseView resolution settings

        public static string GetResolutionIdForCurrentDevice(string aspect, string ratioIdentifier)
        {
            // For example, "a" and "b" give "a_b".
            return aspect + "_" + ratioIdentifier;
        }

        public static string GetBayIdForCourseMetaData(Course course, Bay bay)
        {
            var courseMetadataBayId = "";

            // A static bay keeps its own id only when some launch is tagged with it; otherwise the
            // nearest dynamic launch is used, even for a static bay.
            if (!bay.IsDynamic && course.Launch.Any( x => x.Tags?.BayId == bay.Id.ToString()))
            {
                courseMetadataBayId = bay.Id;
            } else
            {
                courseMetadataBayId = GetNearestDynamicBay(course, bay.SiteLocation);
            }
            return courseMetadataBayId;
        }
        #endregion

        #region Distance circles

        public static string FormatAsTargetDistance(float targetDistance, IMeasurementValueService measurementValueService)
        {
            //This method is used to get the distance that is actually used in the Range.
            var measurement = new Measurement { TargetDistance = targetDistance };
            // The value is read back under the same property name, so the service formats the
            // TargetDistance that was just set.
            var formattableValue = measurementValueService.FormattableValueFromMeasurement(measurement, null, nameof(measurement.TargetDistance));
            return formattableValue.ToString("U", CultureInfo.CurrentCulture); // U = "FormattableUnitOnly"
        }

        public static string FormatAsRoundedTargetDistance(float targetDistance, IMeasurementValueService measurementValueService)
        {
            //In order to get a rounded distance, we set "Total" with the meter value, since some of the logics will convert from yard to meter and back
            //introducing small errors in the calculations.
            //It does not matter which of the measurementvalues we assign the meter value to, as long as we ask for that value later when we format it.
            var measurement = new Measurement() { Total = targetDistance };
            var formattableValue = measurementValueService.FormattableValueFromMeasurement(measurement, null, nameof(measurement.Total));
            return formattableValue.ToString("U", CultureInfo.CurrentCulture); // U = "FormattableUnitOnly"
        }

        public static void SetupDistanceMarker(IMeasurementValueService measurementValueService, IUnitSystemInfoService unitService, CourseRendering rendering)
        {
            // Existing markers are removed first, so repeated calls do not stack duplicates.
            rendering.RemoveAllOverlayViewsWithType(OverlayViewType.DistanceMarker);
            var intervalLength = 40f;
            // 400 / 40 gives 10 markers, at 40, 80 and so on up to 400 in the current unit.
            var intervalsToShow = Math.Round(400 / intervalLength);
            for (var i = 1; i <= intervalsToShow; i++)
            {
                // For example, i = 3 gives 120 in the current unit, which is converted to meters
                // for both the position and the title.
                var convertedValue = (float)unitService.ConvertCurrentUnitToMeter(i * intervalLength);
                var targetString = FormatAsRoundedTargetDistance(convertedValue, measurementValueService);

                // Each marker is placed along X at the meter distance from the bay.
                rendering.OverlayViews.Add(new OverlayViewModel()
                {
                    Title = targetString,
                    PositionXYZ = new[] { convertedValue, 0f, 0f },
                    OverlayAnchor = OverlayAnchor.Bay,
                    LockedAxis = LockedAxis.X,
                    OverlayType = OverlayViewType.DistanceMarker,
                    LockedPositionConstant = 5f
                });
            }
        }

        #endregion
    }
}
