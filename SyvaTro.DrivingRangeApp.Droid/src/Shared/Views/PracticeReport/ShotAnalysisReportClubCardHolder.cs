/*
 * Binds a practice-report club card to a ProClubModel so that the card's expanded state, shot
 * distribution chart and header texts follow the model. The holder declares only bindings, on
 * header and chart views supplied by its base class. DelayBind defers them until a data context
 * exists, and the binding set applies them when it is disposed at the end of the using block.
 */
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyvaTro.DrivingRangeApp.Converters;
using SyvaTro.DrivingRangeApp.Droid.Shared.Converters;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.ActivityCardHeaders;
using SyvaTro.DrivingRangeApp.Models.Activity.PracticeReportCard;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.PracticeReport
{
    public class ShotAnalysisReportClubCardHolder : PracticeReportClubCardHolder<ShotAnalysisClubCardHeader>
    {
        public ShotAnalysisReportClubCardHolder(View itemView, IMvxAndroidBindingContext context)
            : base(itemView, context)
        {
        }

        protected override void InitializeBindings()
        {
            this.DelayBind(() =>
            {
                using (var set = this.CreateBindingSet<ShotAnalysisReportClubCardHolder, ProClubModel>())
                {
                    // Bind() with no target binds the holder's own IsExpanded property rather than
                    // a child view.
                    set.Bind().For(v => v.IsExpanded).To(vm => vm.IsExpanded);
                    
                    set.Bind(_shotDistributionChartView).For(v => v.ShotDistributionChart).To(vm => vm.ShotDistributionChart);

                    set.Bind(_clubCardHeader.ClubTitleView.TvClubName).To(vm => vm.ClubName);
                    // The circle fill has no typed property here, so it is targeted by name, and
                    // the converter turns the model's system colour into an Android colour.
                    set.Bind(_clubCardHeader.ClubTitleView.CircleViewFill)
                        .For("BackgroundColor")
                        .To(vm => vm.Color)
                        .WithConversion<SystemColorToAndroidColorConverter>();
                    // The header has a title, value and unit per column: the left column shows
                    // average carry and the right column shows consistency.
                    set.Bind(_clubCardHeader.ShotsNumberTextView).For(v => v.BindText()).To(vm => vm.ShotCountText);
                    set.Bind(_clubCardHeader.LeftTitleTextView).For(v => v.BindText()).To(vm => vm.AverageCarryTitle);
                    set.Bind(_clubCardHeader.LeftValueTextView).For(v => v.BindText()).To(vm => vm.AverageCarryValue);
                    set.Bind(_clubCardHeader.LeftUnitTextView).For(v => v.BindText()).To(vm => vm.AverageCarryUnit);

                    set.Bind(_clubCardHeader.RightTitleTextView).For(v => v.BindText()).To(vm => vm.ConsistencyTitle);
                    set.Bind(_clubCardHeader.RightValueTextView).For(v => v.BindText()).To(vm => vm.ConsistencyValue);
                    set.Bind(_clubCardHeader.RightUnitTextView).For(v => v.BindText()).To(vm => vm.ConsistencyUnit);
                    
                    // The converter reshapes the tag list before the chip group gets it, and a
                    // chip click runs ShowTagsCommand.
                    set.Bind(_clubCardHeader.ChipGroup).For(v => v.ItemsSource).To(vm => vm.TagModels).WithConversion<TagsListToStackedTagsListConverter>();
                    set.Bind(_clubCardHeader.ChipGroup).For(v => v.ItemClicked).To(vm => vm.ShowTagsCommand);
                }
            });
        }
    }
}
