/*
 * Sets up the club row view model for an activity. Every argument is passed to the base class, and
 * the constructor then gives the object a practice-table property info service that wraps the
 * supplied property info service.
 */
using System.Collections.Generic;
using System.Drawing;
using SyvaTro.DrivingRangeApp.UseCases;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Practice.Table;

namespace SyvaTro.DrivingRangeApp.ViewModels.Activities
{
    public class ActivityClubViewModel : BaseActivityClubViewModel
    {
        public ActivityClubViewModel(Club club, Color clubColor,
            PracticeTableViewCollection strokesGroupedByClub, IReadOnlyList<TMParameter> parameters,
            IsAndroidUseCase isAndroidUseCase, IPropertyInfoService propertyInfoService) : base(club, clubColor, strokesGroupedByClub,
            parameters, isAndroidUseCase, propertyInfoService)
        {
            // This is assigned after the base constructor has finished, so the property is still
            // unset while the base class is being constructed.
            PracticeTablePropertyInfoService =
                new PracticeTablePropertyInfoService(propertyInfoService);
        }
    }
}
