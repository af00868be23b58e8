/*
 * Full-screen debug dialog for editing service URLs, Wi-Fi credentials, a debug version, the
 * friends feature switch and championship settings held by ApiSettingsViewModel. OnCreateView
 * inflates the layout through MvvmCross. InitializeUi then stores each widget in a field, and only
 * after that does InitializeBindings connect those fields to view-model properties and commands.
 * The order matters because each Bind call reads a field's value at the moment it runs, so binding
 * before the lookup would target null. PresentationAttribute places the fragment in
 * ApiSettingsHostView's container, hosted for ApiSettingsHostViewModel.
 */
namespace SyvaTro.DrivingRangeApp.Droid.Shared.Debugging.Views.ApiSettings
{
    using global::Android.OS;
    using global::Android.Views;
    using global::Android.Widget;
    using Google.Android.Material.TextField;
    using MvvmCross.Binding.BindingContext;
    using MvvmCross.Platforms.Android.Binding;
    using MvvmCross.Platforms.Android.Binding.BindingContext;
    using SyvaTro.DrivingRangeApp.Debugging.ViewModels;
    using SyvaTro.DrivingRangeApp.Droid.Shared.Navigation;
    using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;

    /// <summary>
    /// Fixes the Java-side class name for this type, so Android resolves it by this exact name, for
    /// example when it recreates the fragment.
    /// </summary>
    [global::Android.Runtime.Register("syvatro.drivingrangeapp.droid.debugging.views.apisettings.ApiSettingsView")]
    public class ApiSettingsView : BaseFullScreenDialogFragment<ApiSettingsViewModel>, MvvmCross.Presenters.IMvxOverridePresentationAttribute
    {
        /// <summary>
        /// The widget references are assigned in InitializeUi. They stay null until OnCreateView
        /// runs and are reassigned each time the view is created again.
        /// </summary>
        private Button _cancel;
        private Button _done;
        private TextInputEditText _siteServerUrl;
        private TextInputEditText _cloudApiUrl;
        private TextInputEditText _cloudLoginUrl;
        private TextInputEditText _golfPortalUrl;
        private ImageView _siteServerUrlSearch;
        private ImageView _cloudApiUrlSearch;
        private ImageView _cloudLoginUrlSearch;
        private ImageView _renderServerUrlSearch;
        private ImageView _golfPortalUrlSearch;
        private TextInputEditText _renderServerUrl;
        private TextInputEditText _fileUploadUrl;
        private TextInputEditText _fileUploadApiKey;
        private TextInputEditText _wifiSsid;
        private TextInputEditText _wifiPassphrase;
        private Switch _useDebugWifi;
        private Switch _useDebugVersion;
        private Switch _enableFriendsSwitch;
        private TextInputEditText _debugVersion;
        private Button _prodButton;
        private Button _stageButton;
        private Button _testButton;
        private Button _devButton;
        private Button _graphQlButton;
        private Switch _bullseyeChampionshipEnabled;
        private Switch _bullseyeChampionshipAvailable;
        private TextInputEditText _bullseyeChampionshipEndDate;

        /// <summary>
        /// Android needs a public parameterless constructor so it can re-instantiate the fragment
        /// by itself.
        /// </summary>
        public ApiSettingsView()
        {
        }

        /// <summary>
        /// Used by the .NET Android runtime to wrap an existing Java object from its JNI handle.
        /// </summary>
        protected ApiSettingsView(System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The view returned by the base call is discarded. The binding-inflated layout below
            // is the one actually returned.
            base.OnCreateView(inflater, container, savedInstanceState);
            // BindingInflate goes through the MvvmCross binding context, so bindings declared in
            // the layout XML are applied as well. attachToRoot is false because the fragment
            // manager attaches the returned view itself.
            var view = this.BindingInflate(Resource.Layout.Debugging_ApiSettingsView, container, false);
            InitializeUi(view);
            InitializeBindings();
            return view;
        }

        public MvvmCross.Presenters.Attributes.MvxBasePresentationAttribute? PresentationAttribute(
            MvvmCross.ViewModels.MvxViewModelRequest? request)
        {
            // The same attribute values appear in EnvironmentView, so both screens share one host
            // container. AddToBackStack keeps the previous screen reachable with back navigation.
            return new MvxAdvancedFragmentPresentationAttribute
            {
                DialogFragmentHostViewModelType = typeof(ApiSettingsHostViewModel),
                FragmentHostViewType = typeof(ApiSettingsHostView),
                FragmentContentId = Resource.Id.debuggingHostViewFragmentContainer,
                AddToBackStack = true,
            };
        }

        private void InitializeBindings()
        {
            // Declarations in this set are typed against this view and its view model. None of
            // them take effect until Apply at the end.
            var bindingSet = this.CreateBindingSet<ApiSettingsView, ApiSettingsViewModel>();

            // Without For, a Button binds through its default target, the click, so tapping runs
            // the command.
            bindingSet.Bind(_cancel).To(vm => vm.CancelCommand);
            bindingSet.Bind(_done).To(vm => vm.SaveCommand);

            // The URL fields bind their Text explicitly. The render-server field maps to
            // DebugRenderServerUrl rather than a property named after the widget.
            bindingSet
                .Bind(_siteServerUrl)
                .For(v => v.Text)
                .To(vm => vm.SiteServerUrl);

            bindingSet
                .Bind(_cloudApiUrl)
                .For(v => v.Text)
                .To(vm => vm.CloudApiUrl);

            bindingSet
                .Bind(_cloudLoginUrl)
                .For(v => v.Text)
                .To(vm => vm.CloudLoginUrl);

            bindingSet
                .Bind(_renderServerUrl)
                .For(v => v.Text)
                .To(vm => vm.DebugRenderServerUrl);

            bindingSet
                .Bind(_fileUploadUrl)
                .For(v => v.Text)
                .To(vm => vm.FileUploadUrl);

            bindingSet
                .Bind(_fileUploadApiKey)
                .For(v => v.Text)
                .To(vm => vm.FileUploadApiKey);

            bindingSet
                .Bind(_golfPortalUrl)
                .For(v => v.Text)
                .To(vm => vm.GolfPortalUrl);

            // These Wi-Fi, version, friends and championship bindings omit For and rely on each
            // control's default binding property: text for edit fields, checked state for
            // switches.
            bindingSet
                .Bind(_wifiSsid)
                .To(vm => vm.WifiSsid);

            bindingSet
                .Bind(_wifiPassphrase)
                .To(vm => vm.WifiPassphrase);

            bindingSet
                .Bind(_useDebugWifi)
                .To(vm => vm.UseDebugWifi);

            // Every search icon runs the same SelectEnvironmentCommand. Only the string parameter
            // says which endpoint is meant, so these strings must match what the command handles.
            bindingSet
                .Bind(_siteServerUrlSearch)
                .For(v => v.BindClick())
                .To(vm => vm.SelectEnvironmentCommand)
                .CommandParameter("SITE");

            bindingSet
                .Bind(_cloudApiUrlSearch)
                .For(v => v.BindClick())
                .To(vm => vm.SelectEnvironmentCommand)
                .CommandParameter("API");

            bindingSet
                .Bind(_cloudLoginUrlSearch)
                .For(v => v.BindClick())
                .To(vm => vm.SelectEnvironmentCommand)
                .CommandParameter("LOGIN");

            bindingSet
                .Bind(_renderServerUrlSearch)
                .For(v => v.BindClick())
                .To(vm => vm.SelectEnvironmentCommand)
                .CommandParameter("RENDERSERVER");

            bindingSet
                .Bind(_golfPortalUrlSearch)
                .For(v => v.BindClick())
                .To(vm => vm.SelectEnvironmentCommand)
                .CommandParameter("GOLFPORTAL");

            bindingSet
                .Bind(_useDebugVersion)
                .To(vm => vm.UseDebugVersion);

            bindingSet
                .Bind(_debugVersion)
                .To(vm => vm.DebugVersion);

            bindingSet
                .Bind(_enableFriendsSwitch)
                .To(vm => vm.IsFriendsFeatureEnabled);

            // All five environment buttons share ChangeAllEnvironment and differ only by the
            // parameter. For example, tapping the stage button calls it with "Stage".
            bindingSet
                .Bind(_prodButton)
                .To(vm => vm.ChangeAllEnvironment)
                .CommandParameter("Prod");

            bindingSet
                .Bind(_stageButton)
                .To(vm => vm.ChangeAllEnvironment)
                .CommandParameter("Stage");

            bindingSet
                .Bind(_testButton)
                .To(vm => vm.ChangeAllEnvironment)
                .CommandParameter("Test");

            bindingSet
                .Bind(_devButton)
                .To(vm => vm.ChangeAllEnvironment)
                .CommandParameter("Dev");

            bindingSet
                .Bind(_graphQlButton)
                .To(vm => vm.ChangeAllEnvironment)
                .CommandParameter("GraphQl");

            bindingSet
                .Bind(_bullseyeChampionshipEnabled)
                .To(vm => vm.BullseyeChampionshipEnabled);

            bindingSet
                .Bind(_bullseyeChampionshipAvailable)
                .To(vm => vm.BullseyeChampionshipAvailable);

            // The end date travels as a plain string through Text, so the view model decides its
            // format.
            bindingSet
                .Bind(_bullseyeChampionshipEndDate)
                .For(v => v.Text)
                .To(vm => vm.BullseyeChampionshipEndDate);

            // Apply activates every binding declared above. Without it, no widget would be
            // connected.
            bindingSet.Apply();
        }

        private void InitializeUi(View view)
        {
            // Each widget is looked up by id in the inflated layout. An id that is absent gives
            // null, and the later Bind call would then target null.
            _cancel = view.FindViewById<Button>(Resource.Id.apiSettings_cancel);
            _done = view.FindViewById<Button>(Resource.Id.apiSettings_done);

            _siteServerUrl = view.FindViewById<TextInputEditText>(Resource.Id.apiSettings_siteServerUrl);
            _siteServerUrlSearch = view.FindViewById<ImageView>(Resource.Id.apiSettings_siteServerUrlSearch);

            _cloudApiUrl = view.FindViewById<TextInputEditText>(Resource.Id.apiSettings_cloudApiUrl);
            _cloudApiUrlSearch = view.FindViewById<ImageView>(Resource.Id.apiSettings_cloudApiUrlSearch);

            _cloudLoginUrl = view.FindViewById<TextInputEditText>(Resource.Id.apiSettings_cloudLoginUrl);
            _cloudLoginUrlSearch = view.FindViewById<ImageView>(Resource.Id.apiSettings_cloudLoginUrlSearch);

            _renderServerUrl = view.FindViewById<TextInputEditText>(Resource.Id.apiSettings_renderServerUrl);
            _renderServerUrlSearch = view.FindViewById<ImageView>(Resource.Id.apiSettings_renderServerUrlSearch);

            _golfPortalUrl = view.FindViewById<TextInputEditText>(Resource.Id.apiSettings_golfPortalUrl);
            _golfPortalUrlSearch = view.FindViewById<ImageView>(Resource.Id.apiSettings_golfPortalUrlSearch);

            _fileUploadUrl = view.FindViewById<TextInputEditText>(Resource.Id.apiSettings_fileUploadUrl);
            _fileUploadApiKey = view.FindViewById<TextInputEditText>(Resource.Id.apiSettings_fileUploadApiKey);

            _wifiSsid = view.FindViewById<TextInputEditText>(Resource.Id.apiSettings_wifi_ssid);
            _wifiPassphrase = view.FindViewById<TextInputEditText>(Resource.Id.apiSettings_wifi_passphrase);
            _useDebugWifi = view.FindViewById<Switch>(Resource.Id.apiSettings_wifi_debug);

            _useDebugVersion = view.FindViewById<Switch>(Resource.Id.apiSettings_version_debug_switch);
            _debugVersion = view.FindViewById<TextInputEditText>(Resource.Id.apiSettings_version_debug);

            // The friends switch and the environment buttons use ids without the apiSettings_
            // prefix that the other widgets use.
            _enableFriendsSwitch = view.FindViewById<Switch>(Resource.Id.friendsSwitch);

            _prodButton = view.FindViewById<Button>(Resource.Id.prod_button);
            _stageButton = view.FindViewById<Button>(Resource.Id.stage_button);
            _testButton = view.FindViewById<Button>(Resource.Id.test_button);
            _devButton = view.FindViewById<Button>(Resource.Id.dev_button);
            _graphQlButton = view.FindViewById<Button>(Resource.Id.graphql_button);

            _bullseyeChampionshipEnabled = view.FindViewById<Switch>(Resource.Id.apiSettings_bullseyechampionship_enabled);
            _bullseyeChampionshipAvailable = view.FindViewById<Switch>(Resource.Id.apiSettings_bullseyechampionship_available);
            _bullseyeChampionshipEndDate = view.FindViewById<TextInputEditText>(Resource.Id.apiSettings_bullseyechampionship_enddate);
        }
    }
}
