/*
 * String identifiers, a JSON file name and an image subfolder for course settings, plus the view
 * types used as top-view up directions. Some values differ from their names:
 * Identifier_HeightOffset is "Transform".
 */
using SyvaTro.DrivingRangeApp.Models.Courses;

namespace SyvaTro.DrivingRangeApp.Constants
{
    public static class CourseSettingsConstants
    {
        public const string Identifier_MetaData = "metadata";
        public const string Identifier_HeightOffset = "Transform";
        public const string Identifier_ReferencePointGround = "ReferencePointGround";
        public const string Identifier_AspectPortrait = "portrait";
        public const string Identifier_AspectLandscape = "landscape";
        public const string Identifier_AngleDownTheLine = "downtheline";
        public const string Identifier_AngleHitIt = "hitit";
        public const string Identifier_TopHitArea = "TopHitArea";
        public const string Identifier_X2_ImageQualityHigh = "x2";
        public const string Identifier_16_9_ImageQualityHigh = "16_9";
        public const string Filename_MetaDataJson = "course.json";
        public const string Filepath_ImagesSubfolder = "images/";

        /// <summary>
        /// Static readonly rather than const, because a const cannot hold an array. It lists Top
        /// and DynamicBaysHitArea.
        /// </summary>
        public static readonly ViewType[] TopViewUpDirections = { ViewType.Top, ViewType.DynamicBaysHitArea };
    }
}
