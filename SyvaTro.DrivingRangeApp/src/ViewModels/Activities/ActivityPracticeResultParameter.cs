/*
 * Bundles a finished practice activity as a settable bag passed through navigation as an
 * IActivityNavigation: where and when it took place, its bay, targets, strokes and clubs, the
 * player's activity, and the top view to show.
 */
using System;
using System.Collections.Generic;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Gql;
using SyvaTro.AppCore.Models.Scenes;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using Bay = SyvaTro.Api.Range.Abstractions.Models.Bay;
using Club = SyvaTro.Api.Range.Abstractions.Models.Club;

namespace SyvaTro.DrivingRangeApp.ViewModels.Activities
{
    public class ActivityPracticeResultParameter : IActivityNavigation
    {
        public string SiteName { get; set; }
        public DateTimeOffset ActivityDate { get; set; }
        public Bay Bay { get; set; }
        public List<Target> Targets { get; set; }

        public List<StrokeWrapper> Strokes { get; set; }

        public PlayerActivity PlayerActivity { get; set; }

        public List<Club> UsedClubs { get; set; }

        /// <summary>
        /// TopViewInfo and TopView are set independently, and nothing here keeps them consistent
        /// with each other.
        /// </summary>
        public DrivingRangeMetadataViewType TopViewInfo { get; set; }
        public IView TopView { get; set; }
    }
}
