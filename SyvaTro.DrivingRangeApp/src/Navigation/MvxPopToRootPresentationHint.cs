/*
 * Describes a pop-to-root request, with switches for animation, modal closing, activity finishing
 * and an optional tab change afterwards.
 */
using System;
using MvvmCross.ViewModels;

namespace SyvaTro.DrivingRangeApp.Navigation
{
    public class MvxPopToRootPresentationHint : MvxPresentationHint
    {
        public Type StackStartedByViewModel { get; set; }
        /// <summary>
        /// Only these three switches default to true, so a bare new hint pops animated and closes
        /// modals.
        /// </summary>
        public bool Animated { get; set; } = true;
        public bool TryCloseModals { get; set; } = true;
        public bool FinishActivityOnPop { get; set; } = true;
        public bool TryCloseLastModal { get; set; }
        public Type ChangeTabViewModel { get; set; }
        public bool IsFromSignIn { get; set; }
        public bool PopImmediate { get; set; }
    }
}
