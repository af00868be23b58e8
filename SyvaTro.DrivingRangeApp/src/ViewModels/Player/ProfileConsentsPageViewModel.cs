/*
 * Plain data holders for a consent list: a header with its text and the items under it, and an
 * item with its text and whether it was accepted. Neither type has any behavior, and the header
 * does not create its Items list, so it stays null until assigned.
 */
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Serilog;
using System.Collections.Generic;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Models.Settings;
using SyvaTro.DrivingRangeApp.Services;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.DrivingRangeApp.Models.Player;
using SyvaTro.Api.Range.Abstractions.Models.Account;
using SyvaTro.Api.Range.Abstractions.Models.Facility;

using Strings = SyvaTro.DrivingRangeApp.Resources.Strings;

namespace SyvaTro.DrivingRangeApp.ViewModels.Player
{
    public class ProfileConsentHeaderData
    {
        public string Text { get; set; }

        public List<ProfileConsentItemData> Items { get; set; }
    }

    public class ProfileConsentItemData
    {
        public string Text { get; set; }

        public bool Accepted { get; set; }
    }
}
