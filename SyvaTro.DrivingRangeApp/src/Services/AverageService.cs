/*
 * Keeps per-club averages, an overall average and per-club dispersion ellipses for the non-guest
 * strokes of the current session. Final and undeleted strokes are added to all three structures,
 * and deleted or soft-deleted ones are removed from all three; each such change publishes
 * AveragesUpdatedEvent. If a removed stroke cannot be found, everything is rebuilt from the stroke
 * service's list. Rebuilds and resets replace all three structures together and publish
 * AveragesReloadedEvent, so the three always describe the same set of strokes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.AppCore.Extensions.DispersionEllipses;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Extensions.Collections;
using SyvaTro.DrivingRangeApp.Models.Events.Averages;
using SyvaTro.DrivingRangeApp.Models.Events.Strokes;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Services
{
    public class AverageService : IAverageService
    {
        private readonly IStrokeService _strokeService;
        private readonly IQuavitoEventService _eventService;

        /// <summary>
        /// Besides the per-club averages, this collection is also where a stroke is looked up by id
        /// when it is removed.
        /// </summary>
        private AverageCollection _averagesGroupedByClub;
        /// <summary>
        /// Running totals over every non-guest stroke, whatever the club.
        /// </summary>
        private AverageLeaf _averagesAll;
        private DispersionEllipsesCollection _ellipsesGroupedByClub;

        public AverageService(IQuavitoEventService eventAggregator, IStrokeService strokeService)
        {
            _strokeService = strokeService;
            _eventService = eventAggregator;

            eventAggregator.GetEvent<StrokeFinalEvent>().Subscribe(OnLiveTrajectoryFinished, ThreadOption.UIThread, true);
            eventAggregator.GetEvent<StrokesReloadedEvent>().Subscribe(OnStrokesReloaded, ThreadOption.UIThread, true);
            eventAggregator.GetEvent<StrokeDeletedEvent>().Subscribe(OnStrokeRemove, ThreadOption.UIThread, true);
            eventAggregator.GetEvent<StrokeSoftDeletedEvent>().Subscribe(OnStrokeRemove, ThreadOption.UIThread, true);
            eventAggregator.GetEvent<StrokeSoftUndeletedEvent>().Subscribe(OnStrokeUndeleted, ThreadOption.UIThread, true);
            

            _averagesGroupedByClub = new AverageCollection();
            _averagesAll = new AverageLeaf();
            InitializeOrResetEllipsesCollections();
        }

        /// <summary>
        /// An undeleted stroke is handled like a new final stroke, so it is added back to all three
        /// structures and listeners get AveragesUpdatedEvent.
        /// </summary>
        private void OnStrokeUndeleted(StrokeWrapper stroke)
        {
            OnLiveTrajectoryFinished(stroke);
        }

        public AverageLeaf GetGroupedAverages(Club club)
        {
            // Matches the club with ==, while the ById variant compares ids and skips groups
            // without a club; both return null when no group matches.
            return _averagesGroupedByClub.FirstOrDefault(x => x.ReferenceItem.Club == club);
        }

        public AverageLeaf GetGroupedAveragesById(string clubId)
        {
            return _averagesGroupedByClub.FirstOrDefault(x => x.ReferenceItem.Club != null && x.ReferenceItem.Club.Id == clubId);
        }

        public AverageLeaf GetAverages()
        {
            return _averagesAll;
        }

        private void OnLiveTrajectoryFinished(StrokeWrapper stroke)
        {
            if (stroke == null)
            {
                return;
            }

            // Guest strokes never enter any average; ReloadStrokes applies the same filter.
            if (stroke.FromGuest)
            {
                return;
            }

            _averagesGroupedByClub.Add(stroke);
            AddStrokeAverage(stroke);
            _ellipsesGroupedByClub.Add(stroke);

            _eventService.GetEvent<AveragesUpdatedEvent>().Publish();
        }

        private void OnStrokeRemove(Guid strokeId)
        {
            var strokeWrapper = _averagesGroupedByClub.FindItemById(strokeId);

            // An id that is not found, such as a guest stroke's, which is never added, causes a
            // full rebuild instead, so listeners get AveragesReloadedEvent rather than
            // AveragesUpdatedEvent.
            if (strokeWrapper == null) 
            { 
                OnStrokesReloaded();
                return; 
            }

            _averagesGroupedByClub.Remove(strokeWrapper);
            RemoveStrokeAverage(strokeWrapper);
            _ellipsesGroupedByClub.Remove(strokeWrapper);

            _eventService.GetEvent<AveragesUpdatedEvent>().Publish();
        }

        /// <summary>
        /// Clears everything without reading any strokes back in.
        /// </summary>
        public void ResetAverages()
        {
            _averagesGroupedByClub = new AverageCollection();
            _averagesAll = new AverageLeaf();
            
            InitializeOrResetEllipsesCollections();

            _eventService.GetEvent<AveragesReloadedEvent>().Publish();
        }

        private void OnStrokesReloaded()
        {
            ReloadStrokes(_strokeService.ListOfStrokes);
        }

        public void ReloadStrokes(IEnumerable<StrokeWrapper> strokes)
        {
            // New structures are built before adding, so reloading the same list twice does not
            // count any stroke twice.
            _averagesGroupedByClub = new AverageCollection();
            _averagesAll = new AverageLeaf();

            InitializeOrResetEllipsesCollections();

            foreach (var stroke in strokes)
            {
                if (stroke.FromGuest) 
                { 
                    continue; 
                }

                _averagesGroupedByClub.Add(stroke);
                AddStrokeAverage(stroke);
                _ellipsesGroupedByClub.Add(stroke);
            }

            _eventService.GetEvent<AveragesReloadedEvent>().Publish();
        }

        /// <summary>
        /// The raw measurement feeds the plain average and consistency, and the pro-ball
        /// measurement feeds the normalized ones.
        /// </summary>
        private void AddStrokeAverage(StrokeWrapper stroke)
        {
            _averagesAll.AverageMeasurement.AddMeasurement(stroke.Measurement);
            _averagesAll.ConsistencyMeasurement.AddMeasurement(stroke.Measurement);
            _averagesAll.NormalizedAverageMeasurement.AddMeasurement(stroke.ProBallMeasurement);
            _averagesAll.NormalizedConsistencyMeasurement.AddMeasurement(stroke.ProBallMeasurement);
        }

        /// <summary>
        /// Mirrors AddStrokeAverage on the same two measurements, so that an add followed by a
        /// remove leaves the overall totals balanced.
        /// </summary>
        private void RemoveStrokeAverage(StrokeWrapper stroke)
        {
            _averagesAll.AverageMeasurement.RemoveMeasurement(stroke.Measurement);
            _averagesAll.ConsistencyMeasurement.RemoveMeasurement(stroke.Measurement);
            _averagesAll.NormalizedAverageMeasurement.RemoveMeasurement(stroke.ProBallMeasurement);
            _averagesAll.NormalizedConsistencyMeasurement.RemoveMeasurement(stroke.ProBallMeasurement);
        }

        private void InitializeOrResetEllipsesCollections()
        {
            _ellipsesGroupedByClub = new DispersionEllipsesCollection();
        }

        /// <summary>
        /// Returns two ellipses, raw then normalized, from the carry helpers when isCarry is set
        /// and from the total helpers otherwise; it returns an empty result for a null club, a null
        /// id or a club with no group.
        /// </summary>
        public IEnumerable<QuavitoDispersionEllipse> GetDispersionEllipseForClubGroup(Club club, bool isCarry = false)
        {
            // club can be null
            if (club?.Id is null)
            {
                return Array.Empty<QuavitoDispersionEllipse>();
            }
            
            // Takes a list of the current groups before searching them.
            var ellipseLeafsList = _ellipsesGroupedByClub.ToList();

            var ellipseWrapper = ellipseLeafsList.FirstOrDefault(x => x?.ReferenceItem?.Club?.Id == club.Id);

            if (ellipseWrapper is null)
            {
                return Array.Empty<QuavitoDispersionEllipse>();
            }

            if (isCarry)
            {
                return new List<QuavitoDispersionEllipse>
                {
                    ellipseWrapper.DispersionEllipseCarryHelper.DispersionEllipse, 
                    ellipseWrapper.DispersionEllipseHelperCarryNormalized.DispersionEllipse
                };
            }

            return new List<QuavitoDispersionEllipse>
            {
                ellipseWrapper.DispersionEllipseHelper.DispersionEllipse, 
                ellipseWrapper.DispersionEllipseHelperNormalized.DispersionEllipse
            };
        }
    }
}
