/*
 * Declares navigation entry points. For kiosk, personal kiosk and phone layouts it returns tasks,
 * view model types and a tab index. It also offers awaitable navigation to quick login, a practice
 * result and the main activity, each returning a bool.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyvaTro.DrivingRangeApp.ViewModels;
using SyvaTro.DrivingRangeApp.ViewModels.Activities;

namespace SyvaTro.DrivingRangeApp.Shared.Services.Interfaces
{
    public interface INavigationProvider
    {
        (List<Task> tasks, List<Type> types, int tabIndex) GetInitialKioskViewModelsAndTabTypes();

        (List<Task> tasks, List<Type> types, int tabIndex) GetInitialPersonalKioskViewModelsAndTabTypes();

        (List<Task> tasks, List<Type> types, int tabIndex) GetInitialPhoneViewModelsAndTabTypes();

        Task<bool> ShowQuickLoginViewModel();

        Task<bool> NavigateToFMDPracticeResult(ActivityPracticeResultParameter parameter);

        Task<bool> NavigateToMainActivity();
    }
}
