/*
 * Holds per-club display state for a pro activity list: a bindable shot count with its translated
 * caption, and a bindable list of tags with their popup title. Everything else comes from
 * BaseActivityClubViewModel.
 */
using System.Collections.Generic;
using System.Drawing;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.DrivingRangeApp.Extensions.Translation;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Models.Reports;
using SyvaTro.DrivingRangeApp.UseCases;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Practice.Table;

namespace SyvaTro.DrivingRangeApp.ViewModels.Activities
{
    public class ProActivityClubViewModel : BaseActivityClubViewModel
    {
        private int _shotCount;
        private List<TagModel> _tagModels;

        public ProActivityClubViewModel(
            Club club,
            Color clubColor,
            PracticeTableViewCollection strokesGroupedByClub,
            IReadOnlyList<TMParameter> parameters,
            IsAndroidUseCase isAndroidUseCase,
            Services.Interfaces.IPropertyInfoService propertyInfoService)
            : base(club, clubColor, strokesGroupedByClub, parameters, isAndroidUseCase, propertyInfoService)
        {
            // The propertyInfoService argument goes to the base, while the practice table gets its
            // own ProTablePropertyInfoService built without arguments.
            PracticeTablePropertyInfoService = new Practice.Table.ProTablePropertyInfoService();
        }

        public int ShotCount { get => _shotCount; set => SetProperty(ref _shotCount, value); }

        public string TagsPopupTitle => Resources.Strings.TagsPopupTitle;

        /// <summary>
        /// Recomputed on every read from ShotCount. The count is passed twice: as the number
        /// argument and as the value for the "count" placeholder.
        /// </summary>
        public string ShotCountText => Resources.Strings.ActivityPracticeResult_ShotSuffix.TranslateFormat(ShotCount, new[] { "count", ShotCount.ToString() });

        public List<TagModel> TagModels
        {
            get => _tagModels;
            set => SetProperty(ref _tagModels, value);
        }
    }
}
