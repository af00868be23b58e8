/*
 * Binds one target shot group model to the fixed header views of a practice report card, in a card
 * that cannot expand. The constructor hides the right-hand unit label, and the bindings add
 * nothing to the right column beyond its title and value. The binding set is built only when the
 * deferred binding runs, and it is read from the shared header field.
 */
using Android.Views;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Binding.BindingContext;
using SyvaTro.DrivingRangeApp.Models.Activity.PracticeReportCard;
using MvvmCross.Plugin.Color;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.PracticeReport
{
    public class TestCenterCombineTargetCardHolder : PracticeReportClubCardHolder<TestCenterCombineTargetCardHeader>
    {
        public TestCenterCombineTargetCardHolder(View itemView, IMvxAndroidBindingContext bindingContext) :
            base(itemView, bindingContext)
        {
            // If the header or its right unit view is null, the constructor leaves the view's
            // visibility unchanged.
            if (_clubCardHeader?.RightUnitTextView != null)
            {
                _clubCardHeader.RightUnitTextView.Visibility = ViewStates.Gone;
            }
        }

        public override bool IsExpandable => false;

        protected override void InitializeBindings()
        {
            // DelayBind defers this block until a data context is available, so the bindings
            // target a model that has been set.
            this.DelayBind(() =>
            {
                using (var bindingSet = this.CreateBindingSet<TestCenterCombineTargetCardHolder, TargetShotGroupModel>())
                {
                    // The return still goes through the using block's disposal, so a missing
                    // header ends with an empty binding set rather than an exception.
                    if (_clubCardHeader == null)
                    {
                        return;
                    }
                    
                    
                    // If ClubTitleView is null, the null-conditional passes a null target here.
                    // The property is named by string, and the converter turns the model's Color
                    // into an Android color.
                    bindingSet.Bind(_clubCardHeader.ClubTitleView?.CircleViewFill)
                              .For("BackgroundColor").To(vm => vm.Color).WithConversion<MvxNativeColorValueConverter>();

                    bindingSet.Bind(_clubCardHeader.ShotsNumberTextView)
                              .For(v => v.BindText()).To(vm => vm.ShotCountText);

                    bindingSet.Bind(_clubCardHeader.LeftTitleTextView)
                              .For(v => v.BindText()).To(vm => vm.TargetTitle);
                    bindingSet.Bind(_clubCardHeader.LeftValueTextView)
                              .For(v => v.BindText()).To(vm => vm.TargetValue);
                    bindingSet.Bind(_clubCardHeader.LeftUnitTextView)
                              .For(v => v.BindText()).To(vm => vm.TargetUnit);

                    bindingSet.Bind(_clubCardHeader.CenterTitleTextView)
                              .For(v => v.BindText()).To(vm => vm.ScoreTitle);
                    bindingSet.Bind(_clubCardHeader.CenterValueTextView)
                              .For(v => v.BindText()).To(vm => vm.ScoreValue);
                    bindingSet.Bind(_clubCardHeader.CenterUnitTextView)
                              .For(v => v.BindText()).To(vm => vm.ScoreUnit);

                    // Only title and value are bound for the right column, which matches the unit
                    // view hidden in the constructor.
                    bindingSet.Bind(_clubCardHeader.RightTitleTextView)
                              .For(v => v.BindText()).To(vm => vm.ConsistencyTitle);
                    bindingSet.Bind(_clubCardHeader.RightValueTextView)
                              .For(v => v.BindText()).To(vm => vm.ConsistencyValue);
                }
            });
        }
    }
}
