/*
 * Shows a report link and summary handed in at navigation and keeps the link's "u" query value in
 * step with unit changes. Prepare stores the link and an upper-cased summary. A main-thread
 * UnitsChanged subscription rewrites the link and sets ReportLinkUpdated. ViewAppeared then raises
 * ReportLink again and clears the flag, after first closing the view when demo mode is on.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using MvvmCross.Navigation;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Models.Events;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.ViewModels.Activities;

public class ActivityReportDetailViewModel :
    BaseViewModel<ActivityReportDetailViewModel.NavigationItem>
{
    private string _reportLink;
    private bool _isLoading;

    public ActivityReportDetailViewModel(
        IQuavitoEventService eventService,
        IMvxNavigationService navigationService)
        : base(eventService, navigationService)
    {
        LonglifeEventTokens.Add(
            eventService
                .GetEvent<UnitsChangedEvent>()
                .Subscribe(OnUnitsChanged, ThreadOption.Main)
        );

        IsLoading = true;
    }

    private void OnUnitsChanged(UnitsChangedEventArgs args)
    {
        IsLoading = true;
        // Set the unit in the report link
        var uri = new Uri(ReportLink);
        NameValueCollection queryParams = HttpUtility.ParseQueryString(uri.Query);

        var currentValue = queryParams.Get("u");
        // Only a link that already carries a non-blank "u" value is rewritten: ?u=yd with a new
        // unit named m becomes ?u=m. Other links are left as they are, but ReportLinkUpdated is
        // still set.
        if (!string.IsNullOrWhiteSpace(currentValue))
        {
            currentValue = args.NewValue.Name;
            queryParams.Set("u", currentValue);

            // Port -1 leaves the port out. Only the scheme, host, path and re-encoded query carry
            // over.
            var updatedBuilder = new UriBuilder(uri.Scheme, uri.Host, -1, uri.AbsolutePath)
            {
                Query = queryParams.ToString()
            };

            ReportLink = updatedBuilder.ToString();
        }

        ReportLinkUpdated = true;
    }

    public string ReportLink
    {
        get => _reportLink;
        private set => SetProperty(ref _reportLink, value);
    }

    public bool IsLoading
    {
        get => _isLoading;
        set => SetProperty(ref _isLoading, value);
    }

    public string Summary { get; private set; }

    public bool ReportLinkUpdated { get; private set; }
    
    public override void Prepare(NavigationItem parameter)
    {
        ReportLink = parameter.ReportLink;
        // parameter.Summary must be non-null or ToUpper throws.
        Summary = parameter.Summary.ToUpper();
    }

    public override async void ViewAppeared()
    {
        base.ViewAppeared();

        if (DemoModeEnabled)
        {
            await NavigationService.Close(this);
        }

        // Consumes the flag set by OnUnitsChanged, so a unit change is raised again when the view
        // reappears.
        if (ReportLinkUpdated)
        {
            await RaisePropertyChanged(() => ReportLink);
            ReportLinkUpdated = false;
        }
    }
    
    public class NavigationItem
    {
        public string ReportLink { get; set; }
        public string Summary { get; set; }
    }
}
