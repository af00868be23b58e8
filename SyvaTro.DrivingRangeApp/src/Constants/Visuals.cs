/*
 * Shared visual values: corner radii, shadow blurs and heights, and animation and snackbar timings
 * as numbers. Shadow offsets are SizeF values, and every shadow color is black at some alpha.
 */
using System.Drawing;

namespace SyvaTro.DrivingRangeApp.Constants
{
    public static class Visuals
    {
        public const float BoxCornerRadius = 5f;
        public const float BoxShadowBlur = 2f;
        public const float LoadingTextShadowBlur = 2f;
        public const float TombstoneCornerRadius = 6f;
        public const float TombstoneShadowBlur = 2f;
        public const float ActivityTableClubSeriesShadowBlur = 4f;
        public const float PLayerStatCellCornerRadius = 6f;
        public const float PLayerStatCellShadowBlur = 2f;
        public const float TempUserWarningBoxCornerRadius = 10f;
        public const float PracticeTopShadowHeight = 120f;
        public const float PracticeTopShadowTallScreenHeight = 180f;
        public const float GameItemCornerRadius = 5f;
        public const float GameItemShadowBlur = 6f;
        public const float RippleAnimationDuration = 0.275f;
        public const float RippleAnimationDelay = 165f;
        public const int SnackbarDismissDelayDuration = 5;

        public static readonly SizeF BoxShadowOffset = new SizeF(0f, 2f);
        /// <summary>
        /// FromArgb takes alpha first, so 76 out of 255 makes this black about 30% opaque.
        /// </summary>
        public static readonly Color BoxShadowColor = Color.FromArgb(76, 0, 0, 0);
        public static readonly SizeF LoadingTextShadowOffset = new SizeF(0f, 2f);
        public static readonly Color LoadingTextShadowColor = Color.FromArgb(76, 0, 0, 0);
        public static readonly SizeF TombstoneShadowOffset = new SizeF(0f, 2f);
        /// <summary>
        /// Alpha 127 is roughly 50% opaque black, darker than the 76 used for boxes.
        /// </summary>
        public static readonly Color TombstoneShadowColor = Color.FromArgb(127, 0, 0, 0);
        /// <summary>
        /// Alpha 30 is about 12% opaque, the lightest shadow in this set.
        /// </summary>
        public static readonly Color ActivityTableClubSeriesShadowColor = Color.FromArgb(30, 0, 0, 0);
        public static readonly SizeF PLayerStatCellShadowOffset = new SizeF(0f, 2f);
        public static readonly Color PLayerStatCellShadowColor = Color.FromArgb(127, 0, 0, 0);
        /// <summary>
        /// A SizeF is (width, height), so this shifts the shadow 5 units down, further than the 2
        /// used by the other offsets.
        /// </summary>
        public static readonly SizeF GameItemShadowOffset = new SizeF(0f, 5f);
        public static readonly Color GameItemShadowColor = Color.FromArgb(76, 0, 0, 0);
        public static readonly Color PracticeTableMenuShadowColor = Color.FromArgb(127, 0, 0, 0);
    }
}
