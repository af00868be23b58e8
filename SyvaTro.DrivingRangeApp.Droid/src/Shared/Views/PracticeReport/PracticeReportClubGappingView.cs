/*
 * Draws one club's row in the gapping chart. The row has a rounded bar whose length is the club's
 * average scaled against the largest average, a colored circle, the club name and average text,
 * and an optional down-arrow marker and dotted line placed at the gapping value. SetupGappingView
 * fills in the text and colors and tags the view with the club name so the holder can find it
 * again. It then sizes the bar and positions the arrow and line. All horizontal positions share
 * one pixel scale derived from the screen width.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Core.Content;
using System.Drawing;
using SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Shared.Classes;
using SyvaTro.DrivingRangeApp.Models.Activity.PracticeReportCard;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.PracticeReport
{
    [Register("dk.syvatro.range.PracticeReportClubGappingView")]
    public class PracticeReportClubGappingView : ConstraintLayout
    {
        Context context;

        TextView distance;
        TextView tvClubName;
        ImageView ivDownArrow;
        ImageView ivDottedLine;
        View circleViewFill;
        View distanceBar;

        public PracticeReportClubGappingView(Context context) : base(context)
        {
            Initialize(context);
        }

        public PracticeReportClubGappingView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context, attrs);
        }

        public PracticeReportClubGappingView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(context, attrs);
        }

        void Initialize(Context context, IAttributeSet attrs = null)
        {
            this.context = context;
            // The layout is inflated with attachToRoot false and then added explicitly, so it
            // becomes this ConstraintLayout's child.
            var view = LayoutInflater.From(context).Inflate(Resource.Layout.view_practice_report_overview_gapping, this, false);
            
            InitializeUi(view);
            AddView(view);
        }

        void InitializeUi(View view)
        {
            circleViewFill = view.FindViewById<View>(Resource.Id.circleViewFill);
            // The outline provider together with ClipToOutline clips the background color to a
            // circle. The bar below gets rounded corners the same way.
            circleViewFill.OutlineProvider = new CircleOutlineProvider();
            circleViewFill.ClipToOutline = true;
            
            distance = view.FindViewById<TextView>(Resource.Id.distance);
            ivDownArrow = view.FindViewById<ImageView>(Resource.Id.ivDownArrow);
            ivDottedLine = view.FindViewById<ImageView>(Resource.Id.ivDottedLine);
            tvClubName = view.FindViewById<TextView>(Resource.Id.tvClubName);
            distanceBar = view.FindViewById<View>(Resource.Id.distanceBar);
            distanceBar.OutlineProvider = new RoundedCornersOutlineProvider(context, 5);
            distanceBar.ClipToOutline = true;
        }
        
        public void SetupGappingView(GappingModel.ClubGapping clubGapping, int maxAverage)
        {
            SetupValues(clubGapping);
            AdjustAverageBarWidth(clubGapping.GappingValue, clubGapping.ClubAverage, maxAverage, clubGapping.ClubColor);
        }

        void SetupValues(GappingModel.ClubGapping clubGapping)
        {
            distance.Text = clubGapping.ClubAverageText;
            tvClubName.Text = clubGapping.ClubName;
            distanceBar.SetBackgroundColor(clubGapping.ClubColor.ToAndroidColor());
            circleViewFill.SetBackgroundColor(clubGapping.ClubColor.ToAndroidColor());
            // SetupGappingRows looks up this Tag with FindViewWithTag to reuse the row for the
            // same club.
            Tag = clubGapping.ClubName;
        }
        
        public void AdjustAverageBarWidth(int gapping, int average, int maxAverage, Color color)
        {
            // Without a display or bar layout params, nothing is resized or positioned, and the
            // arrow and dotted line keep their previous state.
            if (context.GetSystemService(Context.WindowService).JavaCast<IWindowManager>()?.DefaultDisplay == null || distanceBar.LayoutParameters == null)
            {
                return;
            }

            var displayMetrics = new DisplayMetrics();
            context.GetSystemService(Context.WindowService).JavaCast<IWindowManager>().DefaultDisplay.GetMetrics (displayMetrics);

            // Full scale is two thirds of the screen width in pixels. On a 1080 px wide screen,
            // parentWidth is 720.
            var parentWidth = (int)(displayMetrics.WidthPixels / 1.5);

            // Multiplying before dividing keeps integer precision: average 150 with maxAverage 200
            // gives 150 * 720 / 200 = 540 px. A zero maximum yields a 1 px bar instead of a
            // division by zero.
            distanceBar.LayoutParameters.Width = maxAverage == 0 ? 1 : (average * parentWidth) / maxAverage;
            AdjustArrowMarker(gapping, parentWidth, maxAverage, color);
            AdjustDottedLine(average, gapping, parentWidth, maxAverage, color);
        }
        
        void AdjustArrowMarker(int gapping, int maxWidth, int maxAverage, Color color)
        {
            // A negative gapping means no marker is drawn for this club.
            if (gapping < 0)
            {
                ivDownArrow.Visibility = ViewStates.Gone;
                return;
            }

            // Mutate gives this view its own drawable state, so tinting does not change the shared
            // resource used by the other rows. The cast requires the resource to be a
            // LayerDrawable, and only its first layer takes the club color.
            var icon = ContextCompat.GetDrawable(context, Resource.Drawable.ic_down_arrow).Mutate();
            ((LayerDrawable)icon).GetDrawable(0).SetTint(UIHelpers.SystemColorToAndroidColor(color));
            ivDownArrow.SetImageDrawable(icon);

            // The marker uses the same scale as the bar, shifted by its own left margin. A zero
            // maximum places it at the start.
            ivDownArrow.SetX((maxAverage == 0 ? 0 : (gapping * maxWidth) / maxAverage) + ((ViewGroup.MarginLayoutParams)ivDownArrow.LayoutParameters).LeftMargin);
            // The vertical offset is fixed at 10 dp, converted to pixels for the current screen
            // density.
            ivDownArrow.SetY((int)Conversions.DpToPx(10f, context));
        }

        void AdjustDottedLine(int average, int gapping, int maxWidth, int maxAverage, Color color)
        {
            // The line shows only when gapping is non-negative and at least the average. For
            // example, gapping 180 against average 150 places it at 180 * 720 / 200 = 648 px plus
            // its left margin.
            if (gapping < 0 || average > gapping)
            {
                ivDottedLine.Visibility = ViewStates.Gone;
                return;
            }

            // Visibility is set explicitly because a reused row may have hidden the line on an
            // earlier call.
            ivDottedLine.Visibility = ViewStates.Visible;
            ivDottedLine.SetColorFilter(UIHelpers.SystemColorToAndroidColor(color));
            ivDottedLine.SetX((maxAverage == 0 ? 0 : (gapping * maxWidth) / maxAverage) + ((ViewGroup.MarginLayoutParams)ivDottedLine.LayoutParameters).LeftMargin);
        }
    }
}
