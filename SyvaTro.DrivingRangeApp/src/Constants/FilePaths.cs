/*
 * Builds four paths under the MyDocuments special folder: two JSON files and two directories, one
 * for course data and one for course images.
 */
using System;
using System.IO;

namespace SyvaTro.DrivingRangeApp.Constants
{
    public static class FilePaths
    {
        /// <summary>
        /// Each is a get-only property with an initializer, so its path is computed once when the
        /// class is first used and then reused.
        /// </summary>
        public static string PartnerInfoStoreFilePath { get; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "PartnerInfoStore.json");

        public static string FMDStrokesDistancesFilePath { get; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "FMDStrokesDistancesFilePath.json");

        public static string CourseDataDirectoryPath { get; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "CourseData");

        public static string CourseImageDirectoryPath { get; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "CourseImages");
    }
}
