/*
 * Main settings screen. It inflates the page layout and sets up a recycler view with a template
 * selector, the header/footer adapter and a one-pixel divider decoration. These are then bound to
 * the view model. The signed-in flag drives both the adapter's header and the divider's first-item
 * skipping, so the two change together. InitializeUi has to run before InitializeBindings, because
 * the bindings target the adapter and divider it creates.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.OS;
using Android.Views;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Extensions;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.TemplateSelectors;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Settings;
using Color = Android.Graphics.Color;
using ColorResource = SyvaTro.DrivingRangeApp.Droid.Shared.Resource.Color;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Settings
{
    [MvxFragmentPresentation(
     AddToBackStack = true,
     ActivityHostViewModelType = typeof(SettingsActivityHostViewModel),
     FragmentContentId = Resource.Id.container)]
    public class SettingsView : BaseFragment<SettingsViewModel>
    {
        private MvxRecyclerView _settingsList;
        private SettingsRecyclerAdapter _settingsListRecyclerAdapter;
        private SettingsDividerItemDecorator _divider;

        private void InitializeUi(View view)
        {
            _settingsList = view.FindViewById<MvxRecyclerView>(Resource.Id.settingsList);
            // The selector supplies the layout ids that SettingsRecyclerAdapter.OnCreateViewHolder
            // maps to holders.
            _settingsList.ItemTemplateSelector = new SettingsTemplateSelector();
            // Passing ViewModel lets the header and footer rows bind to it directly.
            _settingsListRecyclerAdapter = new SettingsRecyclerAdapter((IMvxAndroidBindingContext)BindingContext, ViewModel);
            _settingsList.Adapter = _settingsListRecyclerAdapter;

            // A filled rectangle tinted with the divider color; an intrinsic height of 1 makes the
            // line one pixel thick.
            var divider = new ShapeDrawable(new RectShape());
            divider.SetColorFilter(new Color(ContextCompat.GetColor(Context, ColorResource.DividerColor)));
            divider.SetIntrinsicHeight(1);

            _divider = new SettingsDividerItemDecorator(divider);

            _settingsList.AddItemDecoration(_divider);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Plain inflation, not BindingInflate; all bindings for this screen are made in code
            // below.
            var view = inflater.Inflate(Resource.Layout.item_settings_page_activity, container, false);

            InitializeUi(view);
            InitializeBindings();

            return view;
        }

        private void InitializeBindings()
        {
            using (var bindingSet = this.CreateBindingSet<SettingsView, SettingsViewModel>())
            {
                bindingSet.Bind(_settingsListRecyclerAdapter).For(v => v.ItemsSource).To(vm => vm.SettingsModels);
                // Header visibility follows sign-in state, which also shifts every data row down
                // by one position.
                bindingSet.Bind(_settingsListRecyclerAdapter).For(v => v.HasHeader).To(vm => vm.IsSignedIn);
                // Bound to the same flag as HasHeader, so divider skipping switches on together
                // with the header row.
                bindingSet.Bind(_divider).For(v => v.ShouldSkipFirstItem).To(vm => vm.IsSignedIn);
                bindingSet.Bind(_settingsListRecyclerAdapter).For(v => v.ItemClick).To(vm => vm.ItemSelectedCommand);
            }
        }
    }
}
