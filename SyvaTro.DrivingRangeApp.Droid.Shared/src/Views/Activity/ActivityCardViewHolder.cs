/*
 * Connects an ActivityCardView to a PlayerActivityModel through MvvmCross bindings. The
 * constructor keeps the card and registers the bindings with DelayBind, so they are built only
 * once the holder has a data context. One binding set maps each card property to a model property
 * and is then applied.
 */
using Android.Runtime;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Receivers;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Models.ActivityList;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Activity
{
    public class ActivityCardViewHolder : MvxRecyclerViewHolder
    {
        /// <summary>
        /// This is the same instance passed to the base constructor as the item view, so the
        /// bindings target the view the recycler displays.
        /// </summary>
        private readonly ActivityCardView _activityCardView;

        public ActivityCardViewHolder(ActivityCardView itemView, IMvxAndroidBindingContext context)
            : base(itemView, context)
        {
            _activityCardView = itemView;
            InitializeBindings();
        }

        private void InitializeBindings()
        {
            // DelayBind postpones the binding set until a DataContext is available, so the
            // expressions below are not evaluated against a missing model.
            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<ActivityCardViewHolder, PlayerActivityModel>();

                set.Bind(_activityCardView)
                    .For(v => v.BackgroundImageUrl)
                    .To(vm => vm.ThumbnailImageUrl);

                set.Bind(_activityCardView)
                    .For(v => v.TotalScore)
                    .To(vm => vm.TotalScore);

                set.Bind(_activityCardView)
                    .For(v => v.Day)
                    .To(vm => vm.Day);

                set.Bind(_activityCardView)
                    .For(v => v.Month)
                    .To(vm => vm.Month);

                // RangeName on the card shows the model's Title.
                set.Bind(_activityCardView)
                    .For(v => v.RangeName)
                    .To(vm => vm.Title);

                // SessionType on the card shows the model's ActivityTypeDescription.
                set.Bind(_activityCardView)
                    .For(v => v.SessionType)
                    .To(vm => vm.ActivityTypeDescription);

                set.Bind(_activityCardView)
                    .For(v => v.TotalScoreDescription)
                    .To(vm => vm.TotalScoreDescription);

                set.Bind(_activityCardView)
                    .For(v => v.OverUnderPar)
                    .To(vm => vm.OverUnderPar);

                set.Bind(_activityCardView)
                    .For(v => v.IsTournament)
                    .To(vm => vm.IsTournament);

                set.Bind(_activityCardView)
                    .For(v => v.IsScreenCast)
                    .To(vm => vm.IsScreenCast);

                // None of the bindings above take effect until the set is applied.
                set.Apply();
            });
        }
    }
}
