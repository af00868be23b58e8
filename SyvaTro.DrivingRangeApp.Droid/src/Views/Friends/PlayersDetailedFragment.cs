/*
 * Fragment listing players, hosted in the same activity as the friends screen and added to its
 * back stack. OnCreateView inflates the layout, wires the close button and prepares the list;
 * OnViewCreated then subscribes to the view model's player state and rebuilds the list from each
 * emission. Back press and the close button both pop the fragment back stack, returning to the
 * previous screen instead of closing the activity.
 */
namespace SyvaTro.DrivingRangeApp.Droid.Views.Friends
{
    using System;
    using Android.Views;
    using Android.Widget;
    using AndroidX.RecyclerView.Widget;
    using SyvaTro.DrivingRangeApp.Droid.Extensions;
    using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
    using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
    using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
    using SyvaTro.DrivingRangeApp.Extensions;
    using SyvaTro.DrivingRangeApp.Models.Friends;
    using SyvaTro.DrivingRangeApp.ViewModels.Friends;
    using System.Reactive.Disposables;
    using MvvmCross.Platforms.Android.Presenters.Attributes;

    /// <summary>
    /// Placed in the host's contentFrame and added to the back stack, which is what the pops below
    /// return through.
    /// </summary>
    [MvxFragmentPresentation(FragmentContentId = Resource.Id.contentFrame, ActivityHostViewModelType = typeof(FriendsActivityViewModel), AddToBackStack = true)]
    public class PlayersDetailedFragment : BaseFragment<PlayersDetailedViewModel>
    {

        private TextView _toolbarTitle;
        private RecyclerView _playersRecyclerView;
        /// <summary>
        /// Holds the close-button subscription; it is cleared in OnDestroyView and can take new
        /// subscriptions when the view is recreated.
        /// </summary>
        private readonly CompositeDisposable _compositeDisposable = new CompositeDisposable();

        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Back press pops one fragment, unlike FriendsFragment, which finishes the activity.
            RequireActivity().OnBackPressedDispatcher
                .AddCallback(this, new OnBackPressedDispatcher(true, () => RequireActivity()?.SupportFragmentManager?.PopBackStack()));
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            return inflater.Inflate(Resource.Layout.FragmentPlayersDetailed, container, false)?.Let(it =>
            {
                // Close performs the same pop as back press; the subscription is released when the
                // view is destroyed.
                it.FindViewById<ImageView>(Resource.Id.buttonClose)?.Let(imageView => imageView
                    .ObservableFromClick()
                    .Subscribe(_ => RequireActivity()?.SupportFragmentManager.PopBackStack())
                    .DisposeWith(_compositeDisposable));

                _toolbarTitle = it.FindViewById<TextView>(Resource.Id.toolbarTitle);
                _playersRecyclerView = it.FindViewById<RecyclerView>(Resource.Id.playersRecyclerView)?.Let(recyclerView =>
                {
                    recyclerView.SetLayoutManager(new LinearLayoutManager(Context));
                    recyclerView.HasFixedSize = true;
                    recyclerView.SetItemAnimator(new DefaultItemAnimator());
                });
            });
        }

        public override void OnViewCreated(View view, Android.OS.Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Each emission replaces the adapter with a new one. A state without players is
            // ignored, so the previous title and list stay on screen.
            ViewModel.FriendsStateObservable().Observe(state =>
            {
                // A state carries the toolbar text and the players list together.
                state.Deconstruct(out var toolbarText, out var players);

                // `is { }` is a non-null test, so a state whose players are null leaves the screen
                // unchanged.
                if (players is { })
                {
                    _toolbarTitle?.SetText(toolbarText);
                    _playersRecyclerView?.SetAdapter(
                        new FriendsAdapter(players, friend => ViewModel.NavigateToCommand.Execute(friend)));
                }
            });
        }

        public override void OnDestroyView()
        {
            // Clearing releases the close-button subscription before the base tears down the view.
            _compositeDisposable.Clear();
            base.OnDestroyView();
        }

        /// <summary>
        /// Applies a state like the observer in OnViewCreated, with row taps routed through
        /// HandleClick.
        /// </summary>
        private void HandleState(PlayersState state)
        {
            state.Deconstruct(out var toolbarText, out var players);

            if (players is { })
            {
                _toolbarTitle?.SetText(toolbarText);
                _playersRecyclerView?.SetAdapter(
                    new FriendsAdapter(players, friend =>
                    {
                        HandleClick(friend);
                    }));
            }
        }

        /// <summary>
        /// Executes NavigateToCommand with the tapped player.
        /// </summary>
        private void HandleClick(Friend friend)
        {
            ViewModel.NavigateToCommand.Execute(friend);
        }
    }
}
