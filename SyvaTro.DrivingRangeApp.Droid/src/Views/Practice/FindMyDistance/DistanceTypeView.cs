/*
 * Shows a fragment with two carry/total switches, one for wedges and irons and one for woods,
 * hybrids and driver, that read and write flags on DistanceTypeViewModel. OnCreateView inflates
 * the layout and calls InitializeUi, which finds the views, fills their texts from the view model,
 * restores both switch states and sends close-button clicks to CloseCommand. After that, both
 * switches are hooked to OnSwitchChanged, which writes each change back to the matching view model
 * setter. Handlers and the close subscription are removed in OnDestroyView, and the subscription
 * container itself is disposed in OnDestroy.
 */
using System;
using System.Reactive.Disposables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using ReactiveUI;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.ViewModels.Practice.FindMyDistance;


namespace SyvaTro.DrivingRangeApp.Droid.Views.Practice.FindMyDistance
{
	public class DistanceTypeView : BaseActivityFlowFragment<DistanceTypeViewModel>
	{
		/// <summary>
		/// Collects the close-button subscription made in InitializeUi so it can be torn down
		/// together with the view.
		/// </summary>
		private readonly CompositeDisposable _compositeDisposable = new CompositeDisposable();


		private TextView _distanceTypeViewTitle;
		private TextView _distanceTypeViewSubtitle;
		private ImageView _distanceTypeViewClose;
		private TextView _distanceTypeViewWedgesAndIrons;
		private TextView _distanceTypeViewWoodsHybridDriver;
		private SwitchButtonView _distanceTypeViewWedgesAndIronsSwitch;
		private SwitchButtonView _distanceTypeViewWoodsHybridDriverSwitch;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

			var view = inflater.Inflate(Resource.Layout.view_fmd_distance_type, container, false);
			InitializeUi(view);

			// Handlers are attached only after InitializeUi has set IsSwitchedOn from the view
			// model, so restoring the saved state cannot call back into the setters through
			// OnSwitchChanged.
			_distanceTypeViewWedgesAndIronsSwitch?.Let(v => v.IsSwitchedOnChanged += OnSwitchChanged);
			_distanceTypeViewWoodsHybridDriverSwitch?.Let(v => v.IsSwitchedOnChanged += OnSwitchChanged);

			return view;
		}

		private void OnSwitchChanged(object sender, EventArgs e)
		{
			// Both switches share this handler, so the sender decides which view model setter
			// receives the new value; a sender matching neither field changes nothing.
			if (sender == _distanceTypeViewWedgesAndIronsSwitch)
			{
				ViewModel.SetWedgesAndIronsUseTotal(_distanceTypeViewWedgesAndIronsSwitch.IsSwitchedOn);
			}

			if (sender == _distanceTypeViewWoodsHybridDriverSwitch)
			{
				ViewModel.SetWoodsHybridDriverUseTotal(_distanceTypeViewWoodsHybridDriverSwitch.IsSwitchedOn);
			}
		}

		public override void OnResume()
		{
			base.OnResume();

			// This runs on every resume rather than once at creation, so the title is resized each
			// time the fragment becomes active again.
			AdjustTitleTextSize();
		}

		public override void OnDestroyView()
		{
			// Clear disposes the close-button subscription but keeps the container usable, so
			// InitializeUi can subscribe again on this instance; the container is disposed in OnDestroy.
			_compositeDisposable.Clear();

			// These detach calls pair with the attach calls in OnCreateView, so a later
			// OnCreateView on the same fragment does not leave the old switch instances still
			// calling back into this fragment.
			_distanceTypeViewWedgesAndIronsSwitch?.Let(v => v.IsSwitchedOnChanged -= OnSwitchChanged);
			_distanceTypeViewWoodsHybridDriverSwitch?.Let(v => v.IsSwitchedOnChanged -= OnSwitchChanged);

			base.OnDestroyView();
		}

		public override void OnDestroy()
		{
			_compositeDisposable.Dispose();

			base.OnDestroy();
		}

		private void AdjustTitleTextSize()
		{
			// If Context is null, a null window manager is passed on. GetDimension returns pixels
			// as a float and the cast truncates it, so 11.5 becomes 11.
			var windowManager = Context?.GetSystemService("window").JavaCast<IWindowManager>();
			_distanceTypeViewTitle.AdjustTextSize(windowManager, 0.65F,
				(int)Resources.GetDimension(Resource.Dimension.regular_mini_text_size));
		}

		private void InitializeUi(View view)
		{
			// With no view, the fields keep their previous values and no close subscription is
			// made.
			if (view == null)
			{
				return;
			}

			_distanceTypeViewTitle = view.FindViewById<TextView>(Resource.Id.tv_distance_type_view_title);
			_distanceTypeViewSubtitle = view.FindViewById<TextView>(Resource.Id.tv_distance_type_view_subtitle);
			_distanceTypeViewClose = view.FindViewById<ImageView>(Resource.Id.iv_distance_type_view_close);
			_distanceTypeViewWedgesAndIrons = view.FindViewById<TextView>(Resource.Id.tv_distance_type_view_wedges_and_irons);
			_distanceTypeViewWoodsHybridDriver = view.FindViewById<TextView>(Resource.Id.tv_distance_type_view_woods_hybrid_driver);
			_distanceTypeViewWedgesAndIronsSwitch = view.FindViewById<SwitchButtonView>(Resource.Id.sbv_distance_type_view_wedges_and_irons_switch);
			_distanceTypeViewWoodsHybridDriverSwitch = view.FindViewById<SwitchButtonView>(Resource.Id.sbv_distance_type_view_woods_hybrid_driver_switch);


			_distanceTypeViewTitle?.SetText(ViewModel.Title);
			_distanceTypeViewSubtitle?.SetText(ViewModel.Subtitle);
			_distanceTypeViewWedgesAndIrons?.SetText(ViewModel.WedgesAndIronsText);
			_distanceTypeViewWoodsHybridDriver?.SetText(ViewModel.WoodsHybridDriverText);

			_distanceTypeViewWedgesAndIronsSwitch?.Let(v =>
			{
				v.SwitchButtonSideOne.SetText(ViewModel.CarryText);
				v.SwitchButtonSideTwo.SetText(ViewModel.TotalText);
				v.IsSwitchedOn = ViewModel.WedgesAndIronsUseTotal;
			});

			_distanceTypeViewWoodsHybridDriverSwitch?.Let(v =>
			{
				v.SwitchButtonSideOne.SetText(ViewModel.CarryText);
				v.SwitchButtonSideTwo.SetText(ViewModel.TotalText);
				v.IsSwitchedOn = ViewModel.WoodsHybridDriverUseTotal;
			});

			_distanceTypeViewClose?.ObservableFromClick()
				.InvokeCommand(ViewModel.CloseCommand)
				.DisposeWith(_compositeDisposable);
		}
	}
}
