/*
 * Shows shot items as cards in a RecyclerView and reports at least six items even when fewer shots
 * exist. ItemCount pads the count up to that minimum, GetItem returns null for the padded
 * positions, and OnBindViewHolder blanks those cards before the base binding runs. Each
 * ShotSliderHolder binds its distance, unit and selection to a shot, and its IsSelected setter
 * fades the unit and indicator in or out.
 */
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.Transitions;
using MvvmCross.Binding.Attributes;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyvaTro.DrivingRangeApp.Models.Practice.FindMyDistance;


namespace SyvaTro.DrivingRangeApp.Droid.Views.Practice.FindMyDistance
{
	public class ShotSliderRecyclerAdapter : MvxRecyclerAdapter
	{
		private const int MINIMUM_SHOTS = 6;

		public ShotSliderRecyclerAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
		{
		}


		/// <summary>
		/// With 4 shots the count is 6, so positions 4 and 5 become empty placeholder cards. With 8
		/// shots the count stays 8.
		/// </summary>
		public override int ItemCount => base.ItemCount >= MINIMUM_SHOTS
			? base.ItemCount
			: MINIMUM_SHOTS;


		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
			return new ShotSliderHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext);
		}


		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			var viewHolder = (ShotSliderHolder)holder;
			// A placeholder has to be cleared explicitly because a recycled holder can still show
			// the text and visibility left over from a real shot.
			if (GetItem(position) == null)
			{
				viewHolder.TvShotDistance.Text = string.Empty;
				viewHolder.TvShotMetric.Visibility = ViewStates.Gone;
				viewHolder.Indicator.Visibility = ViewStates.Gone;
			}

			base.OnBindViewHolder(holder, position);
		}


		public override object GetItem(int viewPosition)
		{
			// This compares against the base count rather than the padded ItemCount, so the base
			// lookup is only asked for positions that hold real items.
			return viewPosition >= base.ItemCount ? null : base.GetItem(viewPosition);
		}


		private class ShotSliderHolder : MvxRecyclerViewHolder
		{
			private ConstraintLayout _clCardContent;

			public TextView TvShotDistance { get; private set; }

			public TextView TvShotMetric { get; private set; }

			public View Indicator { get; private set; }

			private bool _isSelected;

			public bool IsSelected
			{
				get => _isSelected;
				set
				{
					if (_isSelected == value)
					{
						return;
					}

					_isSelected = value;

					// Only animate the view when needed to improve performance of the RecyclerView
					TransitionManager.BeginDelayedTransition(_clCardContent, new Fade());

					// The transition is started before these visibility changes so that the Fade
					// animates them on the next frame.
					TvShotMetric.Visibility = _isSelected
						? ViewStates.Visible
						: ViewStates.Gone;

					Indicator.Visibility = _isSelected
						? ViewStates.Visible
						: ViewStates.Gone;
				}
			}


			public ShotSliderHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
			{
				// The views are looked up before the bindings are created because the bindings
				// target those properties.
				InitializeUi(itemView);
				InitializeBindings();
			}


			private void InitializeUi(View itemView)
			{
				_clCardContent = itemView.FindViewById<ConstraintLayout>(Resource.Id.cl_card_content);
				TvShotDistance = itemView.FindViewById<TextView>(Resource.Id.tv_shot_distance);
				TvShotMetric = itemView.FindViewById<TextView>(Resource.Id.tv_shot_metric);
				Indicator = itemView.FindViewById(Resource.Id.v_indicator);
			}


			private void InitializeBindings()
			{
				// The bindings take effect when the set is disposed at the end of the using block.
				// Bind() without a target binds this holder's own IsSelected property.
				using (var set = this.CreateBindingSet<ShotSliderHolder, FindMyDistanceShotModel>())
				{
					set.Bind(TvShotDistance)
						.To(vm => vm.Value);

					set.Bind(TvShotMetric)
						.To(vm => vm.Unit);

					set.Bind()
						.For(v => v.IsSelected).To(vm => vm.IsSelected);
				}
			}
		}
	}
}
