/*
 * Hosts the profile privacy preferences as a list inside the settings activity's content area,
 * pushed onto the back stack. OnCreateView only inflates the layout and configures the
 * RecyclerView. OnViewCreated subscribes to the view model's settings state. A Data state creates
 * an adapter, and a Refresh state redraws it.
 */
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Droid.Views.Settings.Adapters;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.Settings.SettingsModels;
using SyvaTro.DrivingRangeApp.States;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Settings.Preferences;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Settings.Preferences
{
    [MvxFragmentPresentation(AddToBackStack = true,
        FragmentContentId = Resource.Id.activity_settings_content,
        ActivityHostViewModelType = typeof(SettingsActivityHostViewModel))]
    public class ProfilePrivacyFragment : BaseFragment<ProfilePrivacyPreferenceViewModel>
    {
        private RecyclerView _recyclerView;
        private SettingsAdapter _settingsAdapter;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.fragment_profile_privacy_preference, container, false);
            // The RecyclerView setup runs on the inflated view, and that view is what OnCreateView
            // hands back.
            return view?.Let(it =>
            {
                _recyclerView = it.FindViewById<RecyclerView>(Resource.Id.fragment_preference_list)?.Let(recyclerView =>
                {
                    recyclerView.SetLayoutManager(new LinearLayoutManager(Context));
                    // HasFixedSize tells RecyclerView that content changes do not resize it, so it
                    // can skip a full layout pass on updates.
                    recyclerView.HasFixedSize = true;
                    recyclerView.SetItemAnimator(new DefaultItemAnimator());
                });
            });
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            ViewModel.SettingsStateObservable().Observe(state =>
            {
                switch (state)
                {
                    case ProfilePrivacyState.Data data:
                        // Each Data state replaces the adapter with one built from the new models.
                        // Row taps forward the selected item to ItemSelectCommand.
                        _settingsAdapter = new SettingsAdapter(data.SettingsModels, (settingsItem) =>
                        {
                            ViewModel.ItemSelectCommand.Execute(settingsItem);
                        });
                        _recyclerView?.SetAdapter(_settingsAdapter);
                        break;

                    // Refresh only redraws the current adapter. Before any Data state the adapter
                    // is null and this does nothing. Other state types are ignored.
                    case ProfilePrivacyState.Refresh _:
                        _settingsAdapter?.NotifyDataSetChanged();
                        break;
                }
            });
        }
    }
}
