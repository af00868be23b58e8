/*
 * Find-my-distance data for onboarding: the next view model type and chosen target.
 */
using System;
using SyvaTro.Api.Range.Abstractions.Models;

namespace SyvaTro.DrivingRangeApp.Models.Bays;

public class FindMyDistanceParameters
{
    public Type NextFindMyDistanceViewModel { get; set; }
    public Target SelectedTarget { get; set; }
}
