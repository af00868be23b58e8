/*
 * Shows an editable list of the clubs in a player's bag, built around a shared ClubSelectionView.
 * OnCreate sends the system back press to the view model's BackButtonCommand. OnCreateView
 * inflates the layout with bindings, then finds and sets up the club selection view, wires its
 * list and buttons to view model commands, and subscribes to the view model's state stream to
 * update the view. InitializeUi must run first, because the command and state steps do nothing
 * when the view has not been found. PresentationAttribute chooses which host activity and
 * container the fragment is shown in for each request.
 */
using System.Reactive.Disposables;
using ReactiveUI;
using Android.OS;
using Android.Views;
using AndroidX.Activity;
using AndroidX.Lifecycle;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyvaTro.AppCore.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.FindMyDistance;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.Clubs;
using SyvaTro.DrivingRangeApp.ViewModels;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Player;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Attributes;
using MvvmCross.ViewModels;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Player
{
    public class PlayerEditMyBagView : BaseFragment<PlayerEditMyBagViewModel>, IMvxOverridePresentationAttribute
    {
        /// <summary>
        /// Collects the click subscriptions made in InitializeCommands; each DisposeWith call adds
        /// one here.
        /// </summary>
        private readonly CompositeDisposable _compositeDisposable = new CompositeDisposable();

        private ClubSelectionView _clubSelectionView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // BindingInflate, rather than a plain inflate, lets bindings declared in the layout
            // resolve against this fragment's binding context.
            var view = this.BindingInflate(Resource.Layout.fragment_player_edit_my_bag, container, false);
            InitializeUi(view);
            InitializeCommands();
            ObserveData();
            return view;
        }

        public override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Passing this fragment as the lifecycle owner ties the callback to the fragment's
            // lifecycle, so back is handled by the same command as the close icon only while this
            // screen is active.
            RequireActivity().OnBackPressedDispatcher.AddCallback(this, new Shared.Helpers.OnBackPressedDispatcher(true, () => ViewModel.BackButtonCommand.Execute(null)));
        }

        private void InitializeCommands()
        {
            // Let runs only when the view was found, so a layout without club_selection_view
            // leaves every command unwired.
            _clubSelectionView?.Let(v =>
            {
                v.ClubSelectionListView.ItemClick = ViewModel.ClubSelectedCommand;
                // InvokeCommand executes the command on each click and honours its CanExecute, so
                // Done does nothing while the command is disabled.
                v.BtnDone!.ObservableFromClick().InvokeCommand(ViewModel.ActionCommand).DisposeWith(_compositeDisposable);
                v.IvClose!.ObservableFromClick().InvokeCommand(ViewModel.BackButtonCommand).DisposeWith(_compositeDisposable);
            });
        }

        private void ObserveData()
        {
            if (_clubSelectionView == null)
            {
                return;
            }

            // Each emitted state is dispatched by its concrete type; button, club list and club
            // count states get direct updates, and any other state is passed to UpdateUi.
            ViewModel.StateObservable.Observe(state =>
            {
                switch (state)
                {
                    case ClubSelectionState.ButtonState buttonState:
                        _clubSelectionView?.UpdateButton(buttonState);
                        break;
                    case ClubSelectionState.ClubsState clubState:
                        _clubSelectionView?.Let(v => v.ClubSelectionListView.ItemsSource = clubState.ClubBagModels);
                        break;
                    case ClubSelectionState.NumberOfClubsState numberState:
                        // The count is shown as a plain integer, for example 14 becomes "14".
                        _clubSelectionView.NumberOfClubs.Text = $"{numberState.NumberOfClubs}";
                        break;
                    default:
                        _clubSelectionView?.UpdateUi(state);
                        break;
                }
            });
        }

        private void InitializeUi(View view)
        {
            _clubSelectionView = view.FindViewById<ClubSelectionView>(Resource.Id.club_selection_view);
            // The Player selection type is passed here, and the same view is reused elsewhere with
            // other types.
            _clubSelectionView?.SetupView(BindingContext, ClubSelectionView.ClubSelectionType.Player);
        }

        /// <summary>
        /// Requests for an instance whose onboarding parameters name a next find-my-distance view
        /// model are placed in fl_activity_content of the ActivityFlowHostViewModel activity, with
        /// no animation. All other requests, including requests that are not instance requests, go
        /// into flPlayer of the MyBagFlowViewModel host and slide in from the right.
        /// </summary>
        public MvxBasePresentationAttribute PresentationAttribute(MvxViewModelRequest request)
        {
            if (request is MvxViewModelInstanceRequest { ViewModelInstance: PlayerEditMyBagViewModel playerEditMyBagViewModel } && playerEditMyBagViewModel.OnboardingParameters?.FindMyDistanceParameters.NextFindMyDistanceViewModel != null)
            {
                return new MvxFragmentPresentationAttribute
                {
                    ActivityHostViewModelType = typeof(ActivityFlowHostViewModel),
                    FragmentContentId = Resource.Id.fl_activity_content,
                    AddToBackStack = true,
                    IsCacheableFragment = true
                };
            }

            return new MvxFragmentPresentationAttribute
            {
                ActivityHostViewModelType = typeof(MyBagFlowViewModel),
                FragmentContentId = Resource.Id.flPlayer,
                AddToBackStack = true,
                IsCacheableFragment = true,
                EnterAnimation = Resource.Animation.slide_in_right,
                ExitAnimation = Resource.Animation.slide_out_right
            };
        }
    }
}
