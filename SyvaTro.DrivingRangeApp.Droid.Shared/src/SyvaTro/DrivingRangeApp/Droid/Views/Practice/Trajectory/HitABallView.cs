/*
 * Builds, in code, a centred column that prompts the user to hit a ball: an icon, a large
 * localised message and a bay-name label. Callers fill the bay name through the public BayName
 * property. Each child gets a generated id so the ConstraintSet can refer to it. The set is cloned
 * from this layout before any view is added, then applied once at the end.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Resources;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Practice.Trajectory
{
    public class HitABallView : ConstraintLayout
    {
        /// <summary>
        /// Created in SetupView with no text, so its text is assigned from outside after
        /// construction.
        /// </summary>
        public TextView BayName { get; set; }

        /// <summary>
        /// This is the constructor used when the view is inflated from XML. Setup runs here, so
        /// BayName is non-null once construction returns.
        /// </summary>
        public HitABallView(Context context, IAttributeSet attributeSet) : base(context, attributeSet)
        {
            SetupView(context);
        }

        private void SetupView(Context context)
        {
            // Cloning captures this layout's existing constraints. Everything added below is
            // layered on that copy and takes effect only at ApplyTo.
            var constraintSet = new ConstraintSet();
            constraintSet.Clone(this);

            // Full-size vertical column with centre gravity, so its children stack in the middle.
            var linearLayout = new LinearLayout(Context)
            {
                Id = GenerateViewId(),
                Orientation = Orientation.Vertical,
                LayoutParameters = new ViewGroup.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent)
            };
            linearLayout.SetGravity(GravityFlags.Center);

            var imageView = new ImageView(Context)
            {
                Id = GenerateViewId(),
                LayoutParameters = new ViewGroup.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent)
            };
            // The drawable id is looked up by resource name at run time.
            imageView.SetImageResource(ResourceHelper.GetDrawableValue("ic_hit_ball"));

            var hitABallTextView = new TextView(Context)
            {
                Id = GenerateViewId(),
                LayoutParameters = new ViewGroup.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent),
                Gravity = GravityFlags.Center,
                Text = Strings.PracticeTrajectoryHitABallMessage,
                Typeface = TypefaceHelper.TitleFont(context.Assets),
                TextSize = 50
            };
            hitABallTextView.SetTextColor(Colors.SecondaryTextColor.ToAndroidColor());
            // Stable identifier that UI tests use to find the message label.
            hitABallTextView.SetTestIdentifier("Practice_HitAShotLabelId");

            BayName = new TextView(Context)
            {
                Id = GenerateViewId(),
                LayoutParameters = new ViewGroup.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent),
                Gravity = GravityFlags.Center,
                Typeface = TypefaceHelper.TitleFont(context.Assets),
                TextSize = 40
            };
            BayName.SetTextColor(Colors.SecondaryTextColor.ToAndroidColor());

            // The order of the AddView calls sets the vertical order: icon, then message, then bay
            // name.
            linearLayout.AddView(imageView);
            linearLayout.AddView(hitABallTextView);
            linearLayout.AddView(BayName);

            // Only the column is a direct child of this layout; the other views sit inside the
            // LinearLayout.
            AddView(linearLayout);

            // Wrap-content height replaces the MatchParent height from the column's layout params
            // once the set is applied.
            constraintSet.ConstrainHeight(linearLayout.Id, LayoutParams.WrapContent);
            constraintSet.ConstrainWidth(imageView.Id, LayoutParams.WrapContent);
            constraintSet.ConstrainHeight(imageView.Id, LayoutParams.WrapContent);
            constraintSet.ConstrainHeight(hitABallTextView.Id, LayoutParams.WrapContent);

            constraintSet.CenterHorizontally(imageView.Id, linearLayout.Id);
            constraintSet.CenterHorizontally(hitABallTextView.Id, linearLayout.Id);
            constraintSet.CenterHorizontally(BayName.Id, linearLayout.Id);

            // The column is centred vertically in this layout.
            constraintSet.CenterVertically(linearLayout.Id, ConstraintSet.ParentId);

            constraintSet.Connect(BayName.Id, ConstraintSet.Top, hitABallTextView.Id, ConstraintSet.Bottom, 55);
            // With the right-edge connection below, this centres the column horizontally in the
            // parent.
            constraintSet.Connect(linearLayout.Id, ConstraintSet.Left, ConstraintSet.ParentId, ConstraintSet.Left);
            constraintSet.Connect(linearLayout.Id, ConstraintSet.Right, ConstraintSet.ParentId, ConstraintSet.Right);
            constraintSet.Connect(linearLayout.Id, ConstraintSet.Top, ConstraintSet.ParentId, ConstraintSet.Top);
            constraintSet.Connect(linearLayout.Id, ConstraintSet.Bottom, ConstraintSet.ParentId, ConstraintSet.Bottom);
            // Must come after AddView, because ApplyTo only changes children that are already
            // present.
            constraintSet.ApplyTo(this);
        }
    }
}
