/*
 * Shows a settings list inside the settings activity's fragment container. It inflates a recycler
 * view, attaches a selectable-row adapter with thin grey dividers, and binds the items, row clicks
 * and title to a preference view model. The toolbar title follows ViewTitle through both the
 * FragmentTitle binding and a PropertyChanged handler, which is attached on view creation and
 * detached in OnDestroy.
 */
using System.ComponentModel;
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using static SyvaTro.DrivingRangeApp.Droid.Shared.Resource;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Droid.Views.Settings.Adapters;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Settings.Base;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Settings.Base
{
    [MvxFragmentPresentation(AddToBackStack = true, FragmentContentId = Id.view_fragment_container, ActivityHostViewModelType = typeof(SettingsActivityHostViewModel))]
    public class BasePreferenceFragment<TViewModel> : BaseFragment<TViewModel> where TViewModel : BasePreferenceViewModel<Models.Settings.SettingsModels.SettingsItemModel>
    {
        /// <summary>
        /// Set in InitializeUi; the bindings target it, so it must exist before InitializeBindings
        /// runs.
        /// </summary>
        protected MvxRecyclerView BaseInnerSettingsList;
        protected BasePreferenceAdapter BasePreferenceAdapter;

        private string _fragmentTitle;

        // Property used for binding to set the fragment title
        public string FragmentTitle
        {
            get
            {
                return _fragmentTitle;
            }
            
            // Also pushes the title to the toolbar, and throws InvalidCastException if the host
            // activity is not a SettingsActivity.
            set
            {
                _fragmentTitle = value;
                ((SettingsActivity)Activity).SetToolbarTitle(value);
            }
        }
        
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base result is discarded; the fragment returns its own inflated layout.
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Layout.fragment_generic_preference, container, false);

            // UI setup must come before bindings because the binding set targets the list and
            // adapter created here.
            InitializeUi(view);

            InitializeBindings();

            ViewModel.PropertyChanged += ViewModelOnPropertyChanged;

            return view;
        }

        private void ViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ViewModel.ViewTitle))
            {
                ((SettingsActivity)Activity).SetToolbarTitle(ViewModel.ViewTitle);
            }
        }

        private void InitializeBindings()
        {
            // Disposing the set at the end of the method applies the bindings. ItemsSource fills
            // rows from SettingsModels, and a tapped row's item is passed to
            // SelectionChangedCommand.
            using var set = this.CreateBindingSet<BasePreferenceFragment<TViewModel>, BasePreferenceViewModel<Models.Settings.SettingsModels.SettingsItemModel>>();
            set.Bind(BasePreferenceAdapter).For(v => v.ItemsSource).To(vm => vm.SettingsModels);
            set.Bind(BaseInnerSettingsList).For(v => v.ItemClick).To(vm => vm.SelectionChangedCommand);
            set.Bind(this).For(v => v.FragmentTitle).To(vm => vm.ViewTitle);
        }

        private void InitializeUi(View view)
        {
            BaseInnerSettingsList = view.FindViewById<MvxRecyclerView>(Id.recyclerView_innerSettingsList);
            
            BaseInnerSettingsList.SetLayoutManager(new LinearLayoutManager(Context));

            // The adapter shares the fragment's binding context, from which it builds its per-row
            // contexts.
            BasePreferenceAdapter = new BasePreferenceAdapter((IMvxAndroidBindingContext)this.BindingContext);
            BaseInnerSettingsList.Adapter = BasePreferenceAdapter;

            // A rectangle one pixel high, tinted light grey, used as the drawable for the list's
            // item decoration.
            var divider = new Android.Graphics.Drawables.ShapeDrawable(new Android.Graphics.Drawables.Shapes.RectShape());

            divider.SetColorFilter(new Android.Graphics.Color(AndroidX.Core.Content.ContextCompat.GetColor(Context, Color.light_grey)));
            divider.SetIntrinsicHeight(1);

            var itemDecoration = new SettingsDividerItemDecorator(divider);
            BaseInnerSettingsList.AddItemDecoration(itemDecoration);
        }

        public override void OnDestroy()
        {
            // Detaches the handler added in OnCreateView so the view model no longer references
            // this fragment.
            ViewModel.PropertyChanged -= ViewModelOnPropertyChanged;
            base.OnDestroy();
        }
    }
}
