/*
 * Builds the partner onboarding screen from a shared generic layout: InitializeUI looks up the
 * views by id, then CreateBindings wires them to the PartnerViewModel. The ShowConsents flag
 * switches between two modes. When it is true, the info card, logo, description and consent list
 * are shown and the partner image and its container are hidden; when it is false, the reverse
 * holds. Images are loaded once from view-model URLs while the bindings are created, rather than
 * bound, so later URL changes are not reflected.
 */
using System;
using Android.Graphics;
using Android.OS;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Plugin.Color;
using MvvmCross.Plugin.Visibility;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding;
using SyvaTro.AppCore.ImageLoading;
using SyvaTro.DrivingRangeApp.Constants;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Onboarding.Partners
{
    public class PartnerView : BaseActivityFlowFragment<PartnerViewModel>
    {
        private BigButton _negativeButton;
        private Button _positiveButton;
        private CardView _infoContainer;
        private ImageView _logo;
        private TextView _description;
        private MvxRecyclerView _consents;
        private CardView _imageContainer;
        private ImageView _partnerImage;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.onboarding_generic_view, container, false);

            // Views must be looked up before CreateBindings, which dereferences every field.
            InitializeUI(view);
            CreateBindings();

            return view;
        }

        void CreateBindings()
        {
            var set = this.CreateBindingSet<PartnerView, PartnerViewModel>();

            // Loaded directly once rather than bound; the same image is also the click target for
            // InfoCommand.
            _partnerImage.LoadImage(ViewModel.InfoImagePhoneUrl);
            set.Bind(_partnerImage).For(v => v.BindClick()).To(vm => vm.InfoCommand);
            set.Bind(_partnerImage).For(v => v.BindHidden()).To(vm => vm.ShowConsents);
            set.Bind(_imageContainer).For(v => v.BindHidden()).To(vm => vm.ShowConsents);
            set.Bind(_positiveButton).For(v => v.Text).To(vm => vm.PositiveButtonText);
            set.Bind(_negativeButton).For(v => v.Text).To(vm => vm.NegativeButtonText);
            // No For is given, so each button binds through its default MvvmCross binding target.
            set.Bind(_positiveButton).To(vm => vm.PositiveCommand);
            set.Bind(_negativeButton).To(vm => vm.NegativeCommand);
            set.Bind(_consents).For(v => v.ItemsSource).To(vm => vm.Consents);
            set.Bind(_infoContainer).For(v => v.BindVisible()).To(vm => vm.ShowConsents);
            set.Bind(_consents).For(v => v.BindVisible()).To(vm => vm.ShowConsents);
            set.Bind(_logo).For(v => v.BindVisible()).To(vm => vm.ShowConsents);
            set.Bind(_description).For(v => v.BindVisible()).To(vm => vm.ShowConsents);
            set.Bind(_description).To(vm => vm.Description);
            // Logo URLs ending in svg in any case, such as logo.SVG, are skipped and leave the
            // logo as the layout defined it; LogoUrl must be non-null here.
            if (!ViewModel.LogoUrl.EndsWith("svg", StringComparison.OrdinalIgnoreCase))
                _logo.LoadImage(ViewModel.LogoUrl);
            // Apply activates all bindings declared above on the set.
            set.Apply();
        }

        private void InitializeUI(View view)
        {
            _negativeButton = view.FindViewById<BigButton>(Resource.Id.inactiveButton);
            // The negative button's background is set in code to a gray converted from the shared
            // color constant.
            _negativeButton.BackgroundColor = Constants.Colors.ActiveGrayButtonColor.ToAndroidColor();
            _positiveButton = view.FindViewById<Button>(Resource.Id.nextButton);
            _infoContainer = view.FindViewById<CardView>(Resource.Id.content_container);
            _logo = view.FindViewById<ImageView>(Resource.Id.logo);
            _description = view.FindViewById<TextView>(Resource.Id.description);
            _consents = view.FindViewById<MvxRecyclerView>(Resource.Id.partner_recycler);
            _imageContainer = view.FindViewById<CardView>(Resource.Id.image_container);
            _partnerImage = view.FindViewById<ImageView>(Resource.Id.info);
        }
    }
}
