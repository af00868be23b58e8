/*
 * Per-club activity view model that finds, in the shared stroke collection, the section whose
 * reference club matches Club and keeps that section's normalize state in line with IsNormalized.
 * The constructor stores its dependencies and fills only the two unit labels. It does not pick a
 * section. UpdateStrokeCollection picks one, and it runs again whenever IsTotal changes. The
 * IsNormalized setter re-applies the flag to each item of the section already selected, so
 * UpdateStrokeCollection has to have run before that setter is used. The average and consistency
 * texts and values carry no logic here beyond change notification.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using MvvmCross.ViewModels;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.UseCases;
using SyvaTro.DrivingRangeApp.ViewModels.Practice.Table;
using Shot = SyvaTro.Api.Measures.Golf.Range.IMeasurement;

namespace SyvaTro.DrivingRangeApp.ViewModels.Bases
{
    public abstract class BaseActivityClubViewModel : BaseActivityViewModel
    {
        private readonly IPropertyInfoService _propertyInfoService;
        /// <summary>
        /// The base class receives this same collection; this class keeps its own copy so it can
        /// search it for this club's section.
        /// </summary>
        private readonly PracticeTableViewCollection _strokesGroupedByClub;
        private readonly IsAndroidUseCase _isAndroidUseCase;
        private double? _clubAverageValue;
        private double? _clubConsistencyValue;
        private bool _isTotal;
        private string _clubAverage = string.Empty;
        private string _clubAverageUnit = string.Empty;
        private string _clubConsistency = string.Empty;
        private string _clubConsistencyUnit = string.Empty;

        public string ClubConsistencyTitle { get; } = Strings.PracticeReport_Card_ConsistencyText;

        /// <summary>
        /// Starts true, so the first section selected shows normalized values until the flag is
        /// cleared.
        /// </summary>
        private bool _isNormalized = true;

        protected BaseActivityClubViewModel(
            Club club,
            Color clubColor,
            PracticeTableViewCollection strokesGroupedByClub,
            IReadOnlyList<TMParameter> parameters,
            IsAndroidUseCase isAndroidUseCase,
            IPropertyInfoService propertyInfoService)
            : base(clubColor, strokesGroupedByClub, parameters)
        {
            _propertyInfoService = propertyInfoService;
            _strokesGroupedByClub = strokesGroupedByClub;
            _isAndroidUseCase = isAndroidUseCase;
            Club = club;
            Parameters = parameters;
            SetUnits();
        }

        public string ClubAverage
        {
            get => _clubAverage;
            set => SetProperty(ref _clubAverage, value);
        }

        public string ClubAverageUnit
        {
            get => _clubAverageUnit;
            set => SetProperty(ref _clubAverageUnit, value);
        }

        public double? ClubAverageValue
        {
            get => _clubAverageValue;
            set => SetProperty(ref _clubAverageValue, value);
        }

        public string ClubConsistency
        {
            get => _clubConsistency;
            set => SetProperty(ref _clubConsistency, value);
        }

        public string ClubConsistencyUnit
        {
            get => _clubConsistencyUnit;
            set => SetProperty(ref _clubConsistencyUnit, value);
        }

        public double? ClubConsistencyValue
        {
            get => _clubConsistencyValue;
            set => SetProperty(ref _clubConsistencyValue, value);
        }

        /// <summary>
        /// The title depends on IsTotal, so the IsTotal setter raises a change for this computed
        /// property.
        /// </summary>
        public string ClubAverageTitle => IsTotal ? Strings.PracticeReport_Card_AverageTotalShortText : Strings.PracticeReport_Card_AverageCarryShortText;

        public Club Club { get; }

        public bool IsTotal
        {
            get => _isTotal;
            set
            {
                // SetProperty returns false when the value is unchanged, so the title notification
                // and the section rebuild run only on a real change.
                if (SetProperty(ref _isTotal, value))
                {
                    RaisePropertyChanged(() => ClubAverageTitle);
                    UpdateStrokeCollection();
                }
            }
        }

        public bool IsNormalized
        {
            get => _isNormalized;
            set
            {
                if (SetProperty(ref _isNormalized, value))
                {
                    // Each item gets the new state and reloads its values before the section-level
                    // flag is updated.
                    foreach (var item in SelectedShotGroupCollection)
                    {
                        item.UpdateNormalizeState(value);
                        item.ReloadValues(true);
                    }

                    SelectedShotGroupCollection.ShowAsNormalized = _isNormalized;
                    // Only on Android is the collection property raised again, making the view
                    // re-read the section; other platforms get no notification from this setter.
                    if (_isAndroidUseCase.Run())
                    {
                        RaisePropertyChanged(() => SelectedShotGroupCollection);
                    }
                }
            }
        }

        public void UpdateStrokeCollection()
        {
            // Sections without a reference club are dropped first, so the index found below points
            // into this filtered list, not into the original collection.
            var clubCollection = _strokesGroupedByClub
                .Where(c => c.ReferenceItem.Club is not null)
                .ToList();
            // The match is by club Id. If no section matches, FindIndex returns -1 and ElementAt
            // throws ArgumentOutOfRangeException, so the collection must hold a section for this
            // club.
            int clubCollectionIndex = clubCollection.Select(section => section.ReferenceItem.Club).ToList()
                .FindIndex(c => c.Id == Club.Id);

            SelectedShotGroupCollection = clubCollection.ElementAt(clubCollectionIndex);
            SelectedShotGroupCollection.ShowAsNormalized = IsNormalized;

            foreach (var item in SelectedShotGroupCollection)
            {
                item.UpdateNormalizeState(IsNormalized);
                item.ReloadValues(true);
            }

            // Set on every rebuild; the IsNormalized setter leaves it as it is.
            SelectedShotGroupCollection.ShowOnlyAveragesIfEmpty = true;
        }

        private void SetUnits()
        {
            // The average label takes the short unit of CarryActual, and the consistency label
            // takes the short unit of Total.
            var carryFormatInfo = _propertyInfoService.GetMeasurementPropertyFormatInfo(nameof(Shot.CarryActual));
            ClubAverageUnit = carryFormatInfo.ShortUnit;

            var consistencyFormatInfo = _propertyInfoService.GetMeasurementPropertyFormatInfo(nameof(Shot.Total));
            ClubConsistencyUnit = consistencyFormatInfo.ShortUnit;
        }
    }
}
