/*
 * Describes a demo package: its ids and names, plus data file and folder locations that each have
 * a default.
 */
using System;

namespace SyvaTro.DrivingRangeApp.Models.Demo
{
    public class Manifest
    {
        /// <summary>
        /// The ApiDataFile and StrokeDataFile defaults repeat this text as literals, so editing
        /// this constant does not change them.
        /// </summary>
        public const string AssetPrefix = "asset:";

        public String Id { get; set; }
        public String Title { get; set; }
        public string SiteId { get; set; }
        public string BayId { get; set; }
        public string BayName { get; set; }
        public string PreviewFile { get; set; }

        public Int32 Version { get; set; } = 1;
        public Int32 Revision { get; set; } = 1;
        public String ApiDataFile { get; set; } = "asset:api.json";
        public String StrokeDataFile { get; set; } = "asset:strokes.json";
        public String AssetsDataPath { get; set; } = ".";
        public String AssetModelsDataPath { get; set; } = "asset_models";
        public String StrokesDataPath { get; set; } = "strokes";

    }
}
