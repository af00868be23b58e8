/*
 * Shows the candidate servers for one environment type and reports the one the user chooses.
 * Prepare stores the type string first, and Initialize uses it to load the matching groups. It
 * then starts a version and health check for each server without waiting for the results. Choosing
 * a server publishes EnvironmentSelectedEvent, carrying the type and the server, then closes the
 * view.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Debugging.Models;
using SyvaTro.DrivingRangeApp.Debugging.Models.Events;
using SyvaTro.DrivingRangeApp.Helpers;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.Debugging.ViewModels
{
   public class EnvironmentViewModel : BaseViewModel<string>
   {
      private readonly IQuavitoEventService _eventService;
      /// <summary>
      /// Set by Prepare from the navigation parameter and sent back unchanged in
      /// EnvironmentSelectedEvent.
      /// </summary>
      public string Parameter { get; private set; }

      public EnvironmentViewModel(IQuavitoEventService eventService, IMvxNavigationService navigationService) : base(eventService, navigationService)
      {
         _eventService = eventService;

         EnvironmentSelectedCommand = new MvxAsyncCommand<Environment>(DoEnvironmentSelectedCommand);
         CloseCommand = new MvxAsyncCommand(() => NavigationService.Close(this));
      }

      public override Task Initialize()
      {
         // The type strings match the cases in ApiSettingsViewModel.OnEnvironmentSelected.
         switch (Parameter)
         {
            case "API":
               EnvironmentGroup = EnvironmentDataHelper.GetApiEnvironmentGroup();
               break;
            case "SITE":
               EnvironmentGroup = EnvironmentDataHelper.GetSiteEnvironmentGroup();
               break;
            case "LOGIN":
               EnvironmentGroup = EnvironmentDataHelper.GetLoginEnvironmentGroup();
               break;
            case "RENDERSERVER":
               EnvironmentGroup =
                  EnvironmentDataHelper.GetRenderServerEnvironmentGroup();
               break;
            case "GOLFPORTAL":
               EnvironmentGroup =
                  EnvironmentDataHelper.GetGolfPortalEnvironmentGroup();
               break;
         }

         EnvironmentGroup.ForEach((EnvironmentGroup group) =>
         {
            // The async lambda is not awaited by ForEach, so Initialize returns at once and the
            // checks finish later. Each check queries the server's link followed by
            // "/api/system/version". When no version comes back, the health check is skipped and
            // that server's ApiVersion and ServerStatus are left as they were. Null groups are
            // skipped.
            group?.Environments.ForEach(async (Models.Environment environment) =>
            {
               var version =
                  await HttpClientHelper.GetAsync<EnvironmentSystemVersion>(
                     $"{environment.ServerDetail.Link}/api/system/version", 5);
               if (version == null)
               {
                  return;
               }

               environment.ApiVersion = version.Version;
               environment.ServerStatus = await
                  HttpClientHelper.HealthCheckAsync(environment.ServerDetail.Link, 5);
            });
         });

         return base.Initialize();
      }

      
      public override void Prepare(string parameter)
      {
         Parameter = parameter;
      }

      List<EnvironmentGroup> _environmentGroup;
      public List<EnvironmentGroup> EnvironmentGroup
      {
         get => _environmentGroup;
         set => SetProperty(ref _environmentGroup, value);
      }

      public IMvxAsyncCommand<Environment> EnvironmentSelectedCommand { get; }
      public IMvxAsyncCommand CloseCommand { get; }

      /// <summary>
      /// The event includes Parameter so the receiver knows which field the chosen server belongs
      /// to. The view closes after the event is published.
      /// </summary>
      private Task DoEnvironmentSelectedCommand(Environment environment)
      {
         _eventService.GetEvent<EnvironmentSelectedEvent>()
            .Publish(new EnvironmentSelectedEventArgs
            {
               EnvironmentType = Parameter,
               Environment = environment,
            });
         return NavigationService.Close(this);
      }
   }
}
