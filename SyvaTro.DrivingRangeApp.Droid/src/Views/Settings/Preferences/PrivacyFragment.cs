/*
 * Shows the privacy settings list. The recycler view gets a vertical layout manager when the view
 * is created. Each state list from the view model's settings observable becomes a new
 * SettingsAdapter. Tapping a row executes the view model's ItemSelectedCommand with the tapped
 * settings item.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Droid.Views.Settings.Adapters;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.Settings.SettingsModels;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Settings.Preferences;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Settings.Preferences
{
    [MvxFragmentPresentation(
     AddToBackStack = true,
     ActivityHostViewModelType = typeof(SettingsActivityHostViewModel),
     FragmentContentId = Resource.Id.container)]
    public class PrivacyFragment : BaseFragment<PrivacyPreferenceViewModel>
    {
        private RecyclerView? _recyclerView;

        public override View? OnCreateView(LayoutInflater inflater, ViewGroup? container, Bundle? savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = inflater.Inflate(Resource.Layout.recyclerview_fragment_simple, container, false);
            // Returns whatever Let yields for a non-null view; a null inflation result is passed
            // through as null.
            return view?.Let(
                it =>
                {
                    // A missing recyclerView id leaves the field null, which turns every later
                    // adapter update into a no-op.
                    _recyclerView = it
                                   .FindViewById<RecyclerView>(Resource.Id.recyclerView)
                                   ?.Let(
                                        recyclerView =>
                                        {
                                            // The layout manager needs the fragment's Context,
                                            // which is available here because the fragment is
                                            // attached.
                                            recyclerView.SetLayoutManager(new LinearLayoutManager(Context));
                                            recyclerView.HasFixedSize = true;
                                            recyclerView.SetItemAnimator(new DefaultItemAnimator());
                                        }
                                    );
                }
            );
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Each emission calls UpdateAdapter; the subscription is made after OnCreateView has
            // set the recycler view field.
            ViewModel.SettingsStateObservable().Observe(UpdateAdapter);
        }

        private void UpdateAdapter(List<ISettingsModel> state)
        {
            // ViewModel is read at click time, not when the adapter is built.
            _recyclerView?.SetAdapter(new SettingsAdapter(state, settingsItem => ViewModel.ItemSelectedCommand.Execute(settingsItem)));
        }
    }
}
