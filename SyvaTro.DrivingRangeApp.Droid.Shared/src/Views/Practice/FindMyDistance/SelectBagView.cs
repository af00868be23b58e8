/*
 * Fragment for choosing clubs from the bag. It hosts a ClubSelectionView in Bag mode and connects
 * that view to SelectClubsFromBagViewModel. Item taps and the settings, close and done clicks are
 * routed to view-model commands. The view model's state stream is sent to the matching view
 * update. Click subscriptions are gathered in one CompositeDisposable, which is released when the
 * fragment is destroyed.
 */
using System.Reactive.Linq;
using System.Windows.Input;
using Android.OS;
using Android.Views;
using ReactiveUI;
using System.Reactive.Disposables;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.Views;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.Clubs;
using SyvaTro.DrivingRangeApp.Resources.Languages;
using SyvaTro.DrivingRangeApp.ViewModels.Practice.FindMyDistance;
using Constants = SyvaTro.DrivingRangeApp.Constants.Constants;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.FindMyDistance
{
    public class SelectBagView : BaseFindMyDistanceFragment<SelectClubsFromBagViewModel>
    {
        readonly CompositeDisposable _compositeDisposable = new CompositeDisposable();

        private ClubSelectionView _clubSelectionView;

        public override global::Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.SelectBagView, container, false);
            // The UI must be initialised before ObserveData. Until _clubSelectionView is assigned,
            // the null-conditional calls in the observer silently drop state updates.
            InitializeUi(view, BindingContext);
            ObserveData();
            return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            // The margin is applied on every resume, not only at creation.
            SetupDemoButtons();
        }

        public override void OnDestroy()
        {
            // Disposing the collection ends the click subscriptions so they no longer invoke
            // view-model commands.
            _compositeDisposable.Clear();
            _compositeDisposable.Dispose();
            base.OnDestroy();
        }

        private void ObserveData()
        {
            ViewModel.StateObservable.Observe(state =>
            {
                // Each state goes to one target only. Button states update the done button, club
                // states replace the grid's items, and any other state is treated as titles.
                if (!(state is ClubSelectionState.ButtonState buttonsState))
                {
                    if (state is ClubSelectionState.ClubsState clubsState)
                    {
                        _clubSelectionView?.Let(v =>
                        {
                            v.ClubSelectionListView.ItemsSource = clubsState.ClubBagModels;
                        });
                    }
                    else
                    {
                        _clubSelectionView?.UpdateUi(state);
                    }
                }
                else
                {
                    _clubSelectionView?.UpdateButton(buttonsState);
                }
            });
        }

        private void SetupDemoButtons()
        {
            if (DemoButtonsLinearLayout?.LayoutParameters is ViewGroup.MarginLayoutParams layoutParams)
            {
                // 80 is in dp and is converted to pixels for this context's screen density.
                layoutParams.BottomMargin = (int)Conversions.DpToPx(80, Context);
            }
        }

        private void InitializeUi(global::Android.Views.View view, IMvxBindingContext bindingContext)
        {
            _clubSelectionView = view.FindViewById<ClubSelectionView>(Resource.Id.clubSelectionView);

            _clubSelectionView?.Let(v =>
            {
                Title = v.TvClubSelectionTitle;
                SubTitle = v.TvClubSelectionSubTitle;
                v.SetupView(bindingContext, ClubSelectionView.ClubSelectionType.Bag);
                // Taps on grid items, including the checkbox taps forwarded by
                // ClubSelectionListAdapter, run ClubSelectedCommand.
                v.ClubSelectionListView.ItemClick = ViewModel.ClubSelectedCommand;
                v.SettingsDistanceType.ObservableFromClick().InvokeCommand(ViewModel.ChangeDistanceTypeCommand).DisposeWith(_compositeDisposable);
                v.IvClose.ObservableFromClick().InvokeCommand((ICommand)ViewModel.CloseCommand).DisposeWith(_compositeDisposable);
                v.BtnDone.ObservableFromClick().InvokeCommand(ViewModel.ActionCommand).DisposeWith(_compositeDisposable);
            });
        }
    }
}
