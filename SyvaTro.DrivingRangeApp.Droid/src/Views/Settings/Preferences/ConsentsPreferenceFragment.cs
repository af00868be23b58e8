/*
 * Shows the profile consents list on the settings screen. The layout is inflated with binding
 * support, and a recycler view gets an adapter and a template selector. The adapter's items and
 * the list's item clicks are then bound to the view model. InitializeUi must run before
 * InitializeBindings, because the bindings target the fields it fills.
 */
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using SyvaTro.DrivingRangeApp.Droid.Shared.TemplateSelectors;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Droid.Views.Player.Cells;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Settings.Preferences;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Settings.Preferences
{
    /// <summary>
    /// Shown inside the settings host activity's container and added to the back stack, so Back
    /// returns to the previous settings screen.
    /// </summary>
    [MvxFragmentPresentation(
     AddToBackStack = true,
     ActivityHostViewModelType = typeof(SettingsActivityHostViewModel),
     FragmentContentId = Resource.Id.container)]
    public class ConsentsPreferenceFragment : BaseFragment<ConsentsPreferenceViewModel>
    {
        private MvxRecyclerView _profileConsentsRecyclerView;
        private ProfileConsentsRecyclerAdapter _profileConsentsRecyclerAdapter;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // BindingInflate rather than a plain inflate, so bindings declared in the layout are
            // attached to the fragment's binding context.
            var view = this.BindingInflate(Resource.Layout.preferences_consents_fragment, container, false);

            InitializeUi(view);
            InitializeBindings();

            return view;
        }

        private void InitializeBindings()
        {
            using (var bindingSet = this.CreateBindingSet<ConsentsPreferenceFragment, ConsentsPreferenceViewModel>())
            {
                // Items are bound on the adapter, while clicks are bound on the recycler view
                // itself.
                bindingSet.Bind(_profileConsentsRecyclerAdapter)
                          .For(a => a.ItemsSource).To(vm => vm.ConsentsModels);

                bindingSet.Bind(_profileConsentsRecyclerView).For(v => v.ItemClick).To(vm => vm.ItemSelectedCommand);
            }
        }

        private void InitializeUi(View view)
        {
            _profileConsentsRecyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.MvxRecyclerView);
            // The adapter is handed the fragment's own binding context, cast to the Android
            // interface its constructor takes, so rows share the fragment's inflater setup.
            _profileConsentsRecyclerAdapter = new ProfileConsentsRecyclerAdapter((IMvxAndroidBindingContext)BindingContext);
            _profileConsentsRecyclerView.Adapter = _profileConsentsRecyclerAdapter;

            // The selector chooses the row layout for each consent model.
            _profileConsentsRecyclerView.ItemTemplateSelector = new ProfileConsentsTemplateSelector();
        }
    }
}
