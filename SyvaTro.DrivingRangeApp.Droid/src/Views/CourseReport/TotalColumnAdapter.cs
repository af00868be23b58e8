/*
 * Feeds a recycler view with one header row followed by one row for each entry in the total-score
 * column. Position 0 maps to the column view model itself and every later position to an element
 * of its Values list, and GetItemViewType picks the matching view type so that OnCreateViewHolder
 * inflates either the title layout or the item layout. Each holder defers its bindings until it
 * has a data context, then binds its two text views to the row's model.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyvaTro.DrivingRangeApp.ViewModels.CourseReport.Cells;
using SyvaTro.DrivingRangeApp.ViewModels.CourseReport.ScoreCard;

namespace SyvaTro.DrivingRangeApp.Droid.Views.CourseReport
{
    public class TotalColumnAdapter : MvxRecyclerAdapter
    {
        /// <summary>
        /// These are the view-type codes returned by GetItemViewType and switched on in
        /// OnCreateViewHolder; any other code throws.
        /// </summary>
        private const int HeaderView = 0;
        private const int ScoreView = 1;

        /// <summary>
        /// Must be assigned before the recycler asks for ItemCount or for items, because both read
        /// it directly.
        /// </summary>
        public TotalScoreColumnViewModel TotalScoreColumnViewModel { get; set; }

        public TotalColumnAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Without a binding context, the base adapter's own holder creation is used instead of
            // the typed holders below.
            if (BindingContext is null)
            {
                return base.OnCreateViewHolder(parent, viewType);
            }

            // Each holder gets a new context, built from the parent's context and the shared
            // inflater holder, so each row has its own bindings.
            var bindingContext = new MvxAndroidBindingContext(
                parent.Context,
                BindingContext.LayoutInflaterHolder
            );

            switch (viewType)
            {
                case HeaderView:
                    return new HeaderViewHolder(InflateViewForHolder(parent, Resource.Layout.item_course_report_total_column_title, bindingContext), bindingContext);

                case ScoreView:
                    return new ItemViewHolder(InflateViewForHolder(parent, Resource.Layout.item_course_report_total_column_item, bindingContext), bindingContext);

                default:
                    throw new Java.Lang.IllegalArgumentException("Not Supported view type");
            }
        }

        /// <summary>
        /// The extra row is the header; for example, 18 values give 19 rows, with positions 1 to 18
        /// holding the values.
        /// </summary>
        public override int ItemCount => TotalScoreColumnViewModel.Values.Count + 1;

        public override object GetItem(int viewPosition)
        {
            if (viewPosition == 0)
            {
                return TotalScoreColumnViewModel;
            }

            // Shifts by one to skip the header, so position 5 returns Values[4].
            return TotalScoreColumnViewModel.Values[viewPosition - 1];
        }

        public override int GetItemViewType(int position)
        {
            return position == 0 ? HeaderView : ScoreView;
        }

        private class ItemViewHolder : MvxRecyclerViewHolder
        {
            private readonly TextView _totalTextView;
            private readonly TextView _stablefordTextView;

            public ItemViewHolder(View itemView, IMvxAndroidBindingContext context) : base(
                itemView,
                context)
            {
                _totalTextView = itemView.FindViewById<TextView>(Resource.Id.totalTextView);
                _stablefordTextView = itemView.FindViewById<TextView>(Resource.Id.stablefordTextView);
                InitializeBindings();
            }

            private void InitializeBindings()
            {
                // DelayBind holds ApplyBindings back until the holder receives its data context,
                // which is when the row's item is known.
                this.DelayBind(ApplyBindings);
            }

            private void ApplyBindings()
            {
                // The row item is bound as an EdgeItemViewModel, so the elements of Values must
                // expose Value and SubValue.
                var bindingSet = this.CreateBindingSet<ItemViewHolder, EdgeItemViewModel>();

                bindingSet.Bind(_totalTextView)
                    .For(v => v.Text)
                    .To(model => model.Value);

                bindingSet.Bind(_stablefordTextView)
                .For(v => v.Text)
                .To(model => model.SubValue);

                bindingSet.Apply();
            }

        }

        private class HeaderViewHolder : MvxRecyclerViewHolder
        {
            private readonly TextView _titleTextView;
            private readonly TextView _subtitleTextView;

            public HeaderViewHolder(View itemView, IMvxAndroidBindingContext context) : base(
                itemView,
                context)
            {
                _titleTextView = itemView.FindViewById<TextView>(Resource.Id.titleTextView);
                _subtitleTextView = itemView.FindViewById<TextView>(Resource.Id.subTitleTextView);
                InitializeBindings();
            }

            private void InitializeBindings()
            {
                this.DelayBind(ApplyBindings);
            }

            private void ApplyBindings()
            {
                // Matches GetItem for position 0, which supplies the column view model that
                // carries Title and SubTitle.
                var bindingSet = this.CreateBindingSet<HeaderViewHolder, TotalScoreColumnViewModel>();

                bindingSet.Bind(_titleTextView)
                    .For(v => v.Text)
                    .To(model => model.Title);


                bindingSet.Bind(_subtitleTextView)
                    .For(v => v.Text)
                    .To(model => model.SubTitle);

                bindingSet.Apply();
            }
        }
    }
}
