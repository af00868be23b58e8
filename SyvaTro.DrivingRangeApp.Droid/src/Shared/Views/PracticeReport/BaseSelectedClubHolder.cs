/*
 * Abstract recycler view holder for a selected club in the practice report; it hosts a collapsible
 * drawer and a practice table. The constructor stores the recycler view and the owner's callback,
 * then looks up the views. It rounds the top corners of the drawer and its host, clips the handle
 * to a circle, and registers a listener for drawer transitions. As the drawer moves,
 * OnTransitionCompleted tracks the expanded state and blocks list scrolling unless the drawer is
 * fully collapsed. On each flip between fully collapsed and fully expanded it animates the host,
 * and it forwards every progress value to the owner's callback. InitializePracticeReportTable sets
 * up the table header and is called separately.
 */
using System;
using System.Collections.Generic;
using Android.Animation;
using Android.Transitions;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Motion.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers.Listeners;
using SyvaTro.DrivingRangeApp.Droid.Shared.Shared.Classes;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Activity;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.Table;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using static Android.Transitions.Transition;
using Transition = Android.Transitions.Transition;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.PracticeReport
{
    public abstract class BaseSelectedClubHolder : MvxRecyclerViewHolder
    {
        private readonly EventHandler<float> _onChildTransitionChanged;
        private readonly DrawerRecyclerView _recyclerView;

        protected BaseSelectedClubHolder(View itemView, IMvxAndroidBindingContext bindingContext, DrawerRecyclerView recyclerView,
            EventHandler<float> onChildTransitionChanged) : base(itemView, bindingContext)
        {
            _recyclerView = recyclerView;
            _onChildTransitionChanged = onChildTransitionChanged;
            // Runs after both fields are assigned, because the transition listener registered here
            // calls back into code that uses them.
            InitializeUi(itemView, bindingContext);
        }

        protected SelectedClubDrawerHostView _drawerHost;
        protected PracticeTableContentView _practiceTable;
        protected bool _isExpanded;

        private void InitializeUi(View view, IMvxAndroidBindingContext bindingContext)
        {
            _drawerHost = view.FindViewById<SelectedClubDrawerHostView>(Resource.Id.drawerHost);
            _practiceTable = view.FindViewById<PracticeTableContentView>(Resource.Id.ptcvTable);
            // The table is dereferenced without a null check, so the item layout must contain
            // ptcvTable; the drawer parts below are optional.
            _practiceTable.BindingContext = bindingContext;

            var drawerView = _drawerHost?.FindViewById(Resource.Id.drawer);

            if (drawerView is not null)
            {
                // Clips the drawer to an outline with top corners rounded by 8, matching the host
                // outline set below.
                drawerView.OutlineProvider = new RoundedTopCornersOutlineProvider(8);
                drawerView.ClipToOutline = true;
            }

            if (_drawerHost is not null)
            {
                _drawerHost.SetTransitionListener(new DrawerTransitionListener(OnTransitionCompleted));
                _drawerHost.OutlineProvider = new RoundedTopCornersOutlineProvider(8);
                _drawerHost.ClipToOutline = true;
            }

            var handle = _drawerHost?.FindViewById(Resource.Id.handle);

            if (handle is not null)
            {
                handle.OutlineProvider = new CircleOutlineProvider();
                handle.ClipToOutline = true;
            }
        }

        /// <summary>
        /// Adds item dividers, then builds the table header from the given parameters and property
        /// info service; the third argument is passed as true.
        /// </summary>
        public void InitializePracticeReportTable(IReadOnlyList<TMParameter> tMParameters, IPropertyInfoService propertyInfoService)
        {
            _practiceTable.SetContentItemDivider();
            _practiceTable.InitializeHeader(tMParameters, propertyInfoService, true);
        }

        private void OnTransitionCompleted(object sender, float progress)
        {
            // Only an exact 1 counts as expanded and only an exact 0 as collapsed. For example,
            // progress 1 while _isExpanded is false flips it, animates the host and blocks
            // scrolling. Progress 0.4 falls to the else branch and blocks scrolling, since it is
            // not 0. Progress 0 while already collapsed also falls there and unblocks scrolling.
            var isExpanded = progress == 1f;

            if ((isExpanded && !_isExpanded) || (progress == 0f && _isExpanded))
            {
                _isExpanded = isExpanded;
                AnimateDrawerHost();
                _recyclerView.IsScrollingBlocked = isExpanded;
            }
            else
            {
                _recyclerView.IsScrollingBlocked = !(progress == 0f);
            }

            // The owner's callback receives every progress value, whichever branch ran.
            _onChildTransitionChanged.Invoke(sender, progress);
        }

        private void AnimateDrawerHost()
        {
            // Ends any running transition on the host first so the new one does not overlap it;
            // slide, clip-bounds and bounds changes then run together, each over 100 ms.
            TransitionManager.EndTransitions(_drawerHost);
            Transition sliding = new Android.Transitions.Slide().SetDuration(100);
            Transition changeBounds = new ChangeBounds().SetDuration(100);
            Transition changeClip = new ChangeClipBounds().SetDuration(100);

            TransitionSet transition = new TransitionSet()
                                       .SetOrdering(TransitionOrdering.Together)
                                       ?.AddTransition(sliding)
                                       ?.AddTransition(changeClip)
                                       ?.AddTransition(changeBounds);

            // The delayed transition animates the host's next layout change. The list then scrolls
            // so the host's adapter position sits at the top with zero offset, which assumes the
            // recycler uses a LinearLayoutManager.
            TransitionManager.BeginDelayedTransition(_drawerHost, transition);
            ((LinearLayoutManager)_recyclerView.GetLayoutManager()).ScrollToPositionWithOffset(_recyclerView.GetChildAdapterPosition(_drawerHost), 0);
        }
    }
}
