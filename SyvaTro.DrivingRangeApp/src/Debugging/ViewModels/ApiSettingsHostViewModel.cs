/*
 * An empty view model that passes the navigation and event services to its base and holds no state
 * or commands of its own.
 */
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using MvvmCross.Navigation;

namespace SyvaTro.DrivingRangeApp.Debugging.ViewModels
{
   public class ApiSettingsHostViewModel : BaseViewModel
   {
      public ApiSettingsHostViewModel(IMvxNavigationService navigationService, IQuavitoEventService eventService) : base(eventService, navigationService)
      {
      }
   }
}
