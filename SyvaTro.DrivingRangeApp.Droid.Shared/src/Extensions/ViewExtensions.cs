/*
 * View helpers for sizing text to fit tiles and menus, switching visibility, clipping and ripple
 * effects, immersive system UI flags, and adding a timed banner. The two async sizing methods wait
 * first, then read the view's measured Width and Height. They call the Typeface-based
 * AdjustTextSize from TextViewExtensions, which starts at 200 px and steps down until the text's
 * bounds fit. The fitted size is then applied in pixels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.View;
using SyvaTro.AppCore.UiComponents;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Shared.Classes;
using SyvaTro.DrivingRangeApp.Models.Shared;
using MenuItem = SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views.MenuItem;
using Strings = SyvaTro.DrivingRangeApp.Resources.Strings;
using TextExtensions = Android.Graphics.Text;
using View = Android.Views.View;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions
{
    public static class ViewExtensions
    {
        /// <summary>
        /// Sizes the tile's content text to a fixed sample string, so tiles of equal size get equal
        /// font sizes whatever their values. The real text is put back afterwards.
        /// </summary>
        public static async Task AdjustParameterTileContentSize(this View view, TextView tvStatsItemHeader = null, TextView tvStatsItemFooter = null, int maxFontSizePx = 0)
        {
            var tvStatsItemContent = view?.FindViewById<TextView>(Resource.Id.tvStatsItemContent);

            if (tvStatsItemContent is null)
                return;

            // The sizes used below are read only after this 150 ms delay.
            await Task.Delay(150);

            var initialContentValue = tvStatsItemContent.Text;

            var marginsSumY = 0;
            if (view.LayoutParameters is ViewGroup.MarginLayoutParams lp)
            {
                var marginTop = lp.TopMargin;
                var marginBottom = lp.BottomMargin;
                marginsSumY = marginTop + marginBottom;
            }
            // This is the vertical space left for the content: the tile height minus its top and
            // bottom margins, then minus the header and footer heights when they are given.
            var heightY = view.Height - marginsSumY;

            if (tvStatsItemHeader != null)
                heightY -= tvStatsItemHeader.Height;

            if (tvStatsItemFooter != null)
                heightY -= tvStatsItemFooter.Height;

            // The borders are 2 dp on each side horizontally and 1 dp vertically, which is why
            // each is subtracted twice below.
            var widthBorderPx = (int)Conversions.DpToPx(2.0f, view);
            var heightBorderPx = (int)Conversions.DpToPx(1.0f, view);

            tvStatsItemContent.SetTextSize(global::Android.Util.ComplexUnitType.Sp, 280.0f);
            tvStatsItemContent.Text = "XXX,YR";

            // Example: a tile 300 px wide at density 2 has a border of 4 px, so the text must fit
            // within 292 px.
            tvStatsItemContent.AdjustTextSize(view.Width - 2 * widthBorderPx, heightY - 2 * heightBorderPx, maxFontSizePx);

            tvStatsItemContent.Text = initialContentValue;
        }

        /// <summary>
        /// Gives all menu captions one font size, fitted so the longest caption fits a single
        /// item's width.
        /// </summary>
        public static async Task FitMenuItemsLabels(this View view, IEnumerable<MenuItem> menuItems, bool useDummyCloseMenuItem = false, int forcedItemWidth = 0, int maxFontSizeSp = 0)
        {
            var hPadding = 8;
            await Task.Delay(500);
            var items = new List<MenuItem>();
            foreach (var mi in menuItems)
            {
                // Null texts become empty so that ordering by Length works.
                if (mi.Text is null)
                    mi.Text = string.Empty;
                items.Add(mi);
            }
            if (useDummyCloseMenuItem)
            {
                // This item is only used in the calculation and is never added to the view. It
                // adds one more width slot and its caption can be the longest one.
                var dummyMenuItem = new MenuItem(view.Context, Models.SelectableViews.MenuType.CloseIcon, string.Empty, Resource.Drawable.ic_close) { Text = Strings.MenuCloseText };
                items.Add(dummyMenuItem);
            }
            // When lengths tie, the stable descending sort keeps the first item in order. With no
            // items and no dummy item, First throws.
            var longest = items.Select(mi => mi.Text).OrderByDescending(v => v.Length).First();
            var longestItem = items.First(mi => mi.Text == longest);

            // hPadding is in raw pixels. Example: a 720 px view with 4 items gives 720 / 4 - 16 =
            // 164 px.
            var itemWidth = forcedItemWidth > 0 ? forcedItemWidth : view.Width / items.Count - 2 * hPadding;
            longestItem.CaptionText.AdjustTextSize(itemWidth);

            var size = longestItem.CaptionText.TextSize;

            var maxFontSizePx = Conversions.SpToPx(maxFontSizeSp, view);
            // The cap applies only when maxFontSizeSp is positive. It is converted to pixels to
            // match TextSize.
            if (maxFontSizeSp > 0 && size > maxFontSizePx)
                size = maxFontSizePx;

            foreach (var mi in items)
                mi.CaptionText.SetTextSize(global::Android.Util.ComplexUnitType.Px, size);
        }

        /// <summary>
        /// Combines the SystemUiFlags for a sticky immersive, full-screen layout and casts them for
        /// use as a SystemUiVisibility value.
        /// </summary>
        public static StatusBarVisibility DefaultImmersiveVisibilityFlags
        {
            get
            {
                return (StatusBarVisibility)(SystemUiFlags.LayoutStable |
                        SystemUiFlags.LayoutHideNavigation |
                        SystemUiFlags.LayoutFullscreen |
                        SystemUiFlags.HideNavigation |
                        SystemUiFlags.Fullscreen |
                        SystemUiFlags.ImmersiveSticky);
            }
        }

        public static void AddOutlineProvider(this View view, ViewOutlineProvider viewOutlineProvider)
        {
            if (view is null)
                return;
            view.OutlineProvider = viewOutlineProvider;
            // Without this, the outline would only shape shadows, and the view's content would not
            // be clipped to it.
            view.ClipToOutline = true;
        }

        public static void AddRipple(this View view)
        {
            var outValue = new TypedValue();
            if (view.Context is not null)
            {
                var context = view.Context;
                // Resolves the theme's borderless selectable-item background into outValue. That
                // background is then used as the view's foreground ripple.
                context.Theme?.ResolveAttribute(global::Android.Resource.Attribute.SelectableItemBackgroundBorderless, outValue, true);
                view.Foreground = context.GetDrawable(outValue.ResourceId);
            }
        }

        public static void SetVisibility(this View view, ViewStates viewStates)
        {
            view.Visibility = viewStates;
        }

        public static void SetIsInvisible(this View view, bool isInvisible)
        {
            // Invisible keeps the view's layout space, while Gone in the two methods below also
            // gives up that space.
            view.Visibility = isInvisible ? ViewStates.Invisible : ViewStates.Visible;
        }

        public static void IsVisible(this View view, bool isVisible)
        {
            view.Visibility = isVisible ? ViewStates.Visible : ViewStates.Gone;
        }

        public static void IsHidden(this View view, bool isHidden)
        {
            view.Visibility = isHidden ? ViewStates.Gone : ViewStates.Visible;
        }

        public static void SetAlpha(this View view, float alpha)
        {
            view.Alpha = alpha;
        }

        public static void AddBanner(this ViewGroup view, BannerInfo bannerInfo)
        {
            if (view.Context is not null)
            {
                // The banner's duration is given in seconds and converted to milliseconds for the
                // banner view.
                var bannerView = new QuavitoBannerView(view.Context) { Text = bannerInfo.Text, Duration = (long)(TimeSpan.FromSeconds(bannerInfo.Duration).TotalMilliseconds) };

                ViewCompat.SetElevation(bannerView, Conversions.PxToDp(16.0f, view.Context));

                var actionBarSize = new TypedValue();
                // The banner's height is the theme's action bar size in pixels when the attribute
                // resolves. Otherwise the banner wraps its content.
                var bannerHeight = view.Context.Theme?.ResolveAttribute(global::Android.Resource.Attribute.ActionBarSize, actionBarSize, true) == true
                    ? TypedValue.ComplexToDimensionPixelSize(actionBarSize.Data, view.Context.Resources.DisplayMetrics)
                    : ViewGroup.LayoutParams.WrapContent;

                var layoutParams = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, bannerHeight)
                { Gravity = GravityFlags.Top | GravityFlags.CenterHorizontal };

                view.AddView(bannerView, layoutParams);
                // The banner animates relative to the parent it was just added to, so it must be
                // added first.
                bannerView.Animate(view);
            }
        }
    }
}
