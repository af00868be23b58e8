/*
 * Binds one club cell to a BagClubModel: the club name, the card colour from ClubState and a test
 * identifier. The binding set is chosen by the selection type. Practice cells colour the name by
 * selection and show the selected state with an orange card. Bag and EditBag cells instead drive a
 * checkbox from the model. The owning adapter attaches a checkbox click handler through
 * SetOnCheckBoxCheckedEvent, and Dispose detaches it again.
 */
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using AndroidX.CardView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.ResourceHelpers;
using MvvmCross.Platforms.Android.Binding.Views;
using System;
using Android.Runtime;
using Android.Widget;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Converters;
using SyvaTro.DrivingRangeApp.Droid.Shared.Converters;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Bindings;
using SyvaTro.DrivingRangeApp.Droid.Shared.Resources.Sources.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Shared.Classes;
using SyvaTro.DrivingRangeApp.Enums;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Helpers;
using SyvaTro.DrivingRangeApp.Models.Clubs;
using SyvaTro.DrivingRangeApp.Models.Measurement;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.FindMyDistance
{
    public class ClubSelectionListViewHolder : MvxRecyclerViewHolder
    {
        private EventHandler _cbCheckedEvent;
        private CheckBox _cbSelected;
        private CardView _cardView;
        private TextView _tvClubName;
        private readonly ClubSelectionView.ClubSelectionType _clubSelectionType;

        public ClubSelectionListViewHolder
        (
            View itemView,
            IMvxAndroidBindingContext context,
            ClubSelectionView.ClubSelectionType clubSelectionType
        ) : base(itemView, context)
        {
            _clubSelectionType = clubSelectionType;

            // The views must be found first, because every binding in InitializeBindings targets
            // one of these fields.
            InitializeUi(itemView);
            InitializeBindings();
        }

        private void InitializeUi(View view)
        {
            _cardView = view.FindViewById<CardView>(Resource.Id.cardView);
            _tvClubName = view.FindViewById<TextView>(Resource.Id.tvClubName);
            _cbSelected = view.FindViewById<CheckBox>(Resource.Id.cbSelected);
        }

        private void InitializeBindings()
        {
            // The set is disposed at the end of the method, and that applies all the bindings
            // declared on it.
            using var set = this.CreateBindingSet<ClubSelectionListViewHolder, BagClubModel>();

            set.Bind(_tvClubName).To(vm => vm.BagClub.DisplayName);

            ClubSelectionCardViewColorConverter converter;

            switch (_clubSelectionType)
            {
                case ClubSelectionView.ClubSelectionType.Practice:
                    {
                        converter = new ClubSelectionCardViewColorConverter(Color.White,
                            ColorExtensions.ToAndroidColor(Colors.PassiveGrayButtonColor), ColorExtensions.ToAndroidColor(Colors.SyvaTroOrange));

                        // In Practice mode the name's text colour follows IsSelected. The third
                        // converter colour is orange here but white for Bag and EditBag.
                        set.Bind(_tvClubName).For("TextColor").To(vm => vm.IsSelected)
                            .WithConversion(new TextColorConverter());
                        break;
                    }
                case ClubSelectionView.ClubSelectionType.Bag:
                case ClubSelectionView.ClubSelectionType.EditBag:
                    {
                        converter = new ClubSelectionCardViewColorConverter(
                            Color.White,
                            ColorExtensions.ToAndroidColor(Colors.PassiveGrayButtonColor),
                            Color.White);

                        set.Bind(_cbSelected).For(v => v.BindVisible()).To(vm => vm.IsCheckBoxVisible);
                        set.Bind(_cbSelected).For(v => v.Clickable).To(vm => vm.IsClickable);
                        // Checked is bound one way, so ticking the box never writes IsSelected
                        // back to the model. The state only changes when the adapter's click
                        // handler runs the item command and the model then updates.
                        set.Bind(_cbSelected).For(v => v.Checked).To(vm => vm.IsSelected).OneWay();
                        break;
                    }
                default:
                    // Any selection type not listed throws, so a new enum value needs its own case
                    // here before cells can be built for it.
                    throw new NotSupportedException($"{_clubSelectionType} is not supported in {nameof(InitializeBindings)} // {nameof(ClubSelectionListViewHolder)}");
            }

            // The converter comes from the chosen case, so the card background binding is shared
            // by all supported types.
            set.Bind(_cardView).For("CardViewBackgroundColor").To(vm => vm.ClubState)
                .WithConversion(converter);
            
            set.Bind(_cardView).For(v => v.BindTestIdentifier()).To(vm => vm.ShortName);

        }

        public void SetOnCheckBoxCheckedEvent(EventHandler eventHandler)
        {
            _cbCheckedEvent = eventHandler;
            // The handler is stored so that Dispose can remove the same delegate from the
            // checkbox.
            _cbSelected.Click += _cbCheckedEvent;
        }

        protected override void Dispose(bool disposing)
        {
            // Detaching happens only on an explicit dispose, and only when the checkbox was found
            // and a handler was attached.
            if (disposing && _cbSelected != null && _cbCheckedEvent != null)
            {
                _cbSelected.Click -= _cbCheckedEvent;
            }

            base.Dispose(disposing);
        }
    }
}
