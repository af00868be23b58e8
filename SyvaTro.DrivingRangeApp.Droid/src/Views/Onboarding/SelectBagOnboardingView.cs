using System.Reactive.Disposables;
using System.Reactive.Linq;
using Android.OS;
using Android.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Attributes;
using MvvmCross.ViewModels;
using ReactiveUI;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.FindMyDistance;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.Clubs;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Onboarding;

/// <summary>
/// Lets the user pick clubs during onboarding through a ClubSelectionView built in code. Its
/// presentation attribute places it in the onboarding container activity's frame layout, on the
/// back stack. The list, close button and done button are wired to view model commands, and the
/// view model's state stream is drawn onto the view. In OnCreateView the view is created first,
/// then set up, then wired to commands, then subscribed to state. Rx subscriptions are collected in
/// one CompositeDisposable that is emptied on destroy.
/// </summary>
public class SelectBagOnboardingView : BaseFragment<SelectClubsOnboardingViewModel>, IMvxOverridePresentationAttribute
{
    private readonly CompositeDisposable _compositeDisposable = new();
    private ClubSelectionView? _clubSelectionView;
    
    public override View OnCreateView(LayoutInflater inflater, ViewGroup? container, Bundle? savedInstanceState)
    {
        base.OnCreateView(inflater, container, savedInstanceState);
        // A generated id gives the code-built view a unique id; Activity must be attached at this
        // point.
        _clubSelectionView = new ClubSelectionView(Activity!) {Id = View.GenerateViewId()};
        InitializeUi();
        InitializeCommands();
        ObserveData();
        return _clubSelectionView;
    }

    public override bool OnBackButtonPressed()
    {
        ViewModel?.BackButtonCommand?.ExecuteAsync();
        // Returning true consumes the back press, leaving navigation to BackButtonCommand.
        return true;
    }

    public override void OnDestroy()
    {
        // Clear disposes every collected subscription before the container itself is disposed.
        _compositeDisposable.Clear();
        _compositeDisposable.Dispose();
        base.OnDestroy();
    }

    public MvxBasePresentationAttribute PresentationAttribute(MvxViewModelRequest request)
    {
        // Overrides the default presentation so the fragment goes into frameLayout of the activity
        // hosting OnboardingContainerViewModel.
        return new MvxFragmentPresentationAttribute
        {
            ActivityHostViewModelType = typeof(OnboardingContainerViewModel),
            FragmentContentId = Resource.Id.frameLayout,
            AddToBackStack = true
        };
    }

    private void InitializeCommands()
    {
        // List item clicks go straight to ClubSelectedCommand; ViewModel must already be set here.
        _clubSelectionView!.ClubSelectionListView.ItemClick = ViewModel!.ClubSelectedCommand;

        // Each click runs the command through InvokeCommand, and the subscription lives until it
        // is disposed with the others.
        _clubSelectionView.IvClose.ObservableFromClick()
            .InvokeCommand(ViewModel.BackButtonCommand!)
            .DisposeWith(_compositeDisposable);
        
        _clubSelectionView.BtnDone.ObservableFromClick()
            .InvokeCommand(ViewModel.ActionCommand!)
            .DisposeWith(_compositeDisposable);
    }

    private void ObserveData()
    {
        ViewModel?.StateObservable.Observe(state =>
        {
            // ButtonState refreshes the done button and ClubsState replaces the list items.
            // NumberOfClubsState writes the count as plain text, so 14 shows as "14". Any other
            // state goes to UpdateUi.
            switch (state)
            {
                case ClubSelectionState.ButtonState buttonState:
                    _clubSelectionView?.UpdateButton(buttonState);
                    return;
                case ClubSelectionState.ClubsState clubsState:
                    _clubSelectionView.Let(v => v.ClubSelectionListView.ItemsSource = clubsState.ClubBagModels);
                    return;
                case ClubSelectionState.NumberOfClubsState numberOfClubsState:
                    _clubSelectionView!.NumberOfClubs.Text = $"{numberOfClubsState.NumberOfClubs}";
                    break;
                default:
                    _clubSelectionView?.UpdateUi(state);
                    break;
            }
        });
    }

    private void InitializeUi()
    {
        _clubSelectionView?.SetupView(BindingContext, ClubSelectionView.ClubSelectionType.OnboardingType);
        // This lets the done button show its processing spinner.
        _clubSelectionView!.BtnDone.CanShowProcessSpinner = true;
    }
}
