/*
 * Carries the view-model type that started a tab, plus a sign-in flag, so a presenter can switch
 * to that tab.
 */
using System;
using MvvmCross.ViewModels;

namespace SyvaTro.DrivingRangeApp.Navigation
{
    public class MvxChangeTabPresentationHint : MvxPresentationHint
    {
        public Type TabStartedByViewModel { get; set; }

        public bool IsFromSignIn { get; set; }

        public MvxChangeTabPresentationHint(Type tabStartedByViewModel)
        {
            TabStartedByViewModel = tabStartedByViewModel;
        }
    }
}
