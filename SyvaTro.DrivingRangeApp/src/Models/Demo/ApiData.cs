/*
 * Holds one snapshot of range reference data: the site, plus lists of bays, targets, clubs, asset
 * models and launch areas. Each list stays null until it is assigned.
 */
using System.Collections.Generic;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Assets;

namespace SyvaTro.DrivingRangeApp.Models.Demo
{
    public class ApiData
    {
        public Site SiteInfo { get; set; }
        public List<Bay> Bays { get; set; }
        public List<Target> Targets { get; set; }
        public List<Club> Clubs { get; set; }
        public List<AssetModel> AssetModels { get; set; }
        public List<LaunchArea> LaunchAreas { get; set; }
    }
}
