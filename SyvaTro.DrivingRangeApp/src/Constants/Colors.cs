/*
 * Holds the app's shared palette as static readonly System.Drawing.Color values, which are built
 * once when the class is first initialized and then read directly by callers. Most entries are
 * literal values: the three-argument Color.FromArgb gives an opaque color, and the four-argument
 * form puts alpha first. A few entries reuse an earlier field of this class or a value from
 * QuavitoColors in SyvaTro.AppCore. Static initializers run in declaration order, so a field that
 * copies another must stay below it. GamesPlayersColors gathers the player colors into one fixed,
 * ordered list.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Drawing;
using SyvaTro.AppCore;

namespace SyvaTro.DrivingRangeApp.Constants
{
    /// <summary>
    /// Color is a struct, so each field holds its own value. Fields that match another color only
    /// because they repeat the same numbers do not follow a later edit of that color. Fields
    /// assigned from another field do take its value when the class initializes.
    /// </summary>
    public static class Colors
    {
        /// <summary>
        /// Brand orange is 236, 105, 26, which is hex EC 69 1A. SelectedBayBackgroundColor,
        /// SelectedHitAreaBorderColor, ActivityTableColumnHeaderTextColor,
        /// PracticeClubSelectionCellSelectedBackgroundColor and SelectedColumnBorderColor reference
        /// this field. BigButtonBackground, PracticePrimaryColor, PracticeTombstonesTitleTextColor,
        /// SettingsMenuOnSwitchColor, ActivityClubItemSelectedTextColor and
        /// GameLobbyTabSelectedIndicatorColor repeat the same numbers as separate literals, so each
        /// must be edited on its own.
        /// </summary>
        public static readonly Color SyvaTroOrange = Color.FromArgb(236, 105, 26);
        public static readonly Color DarkOrange = Color.FromArgb(179, 59, 0);
        public static readonly Color MainBackground = Color.FromArgb(255, 255, 255);
        public static readonly Color DarkBackground = Color.FromArgb(0, 0, 0);
        public static readonly Color LightGrayBackground = Color.FromArgb(229, 229, 229);
        public static readonly Color LightGray = Color.FromArgb(224, 224, 224);
        public static readonly Color VeryLightGray = Color.FromArgb(245, 245, 245);
        public static readonly Color PrimaryTextColor = Color.FromArgb(74, 74, 74);
        public static readonly Color DarkGrayTextColor = Color.FromArgb(65, 65, 65);
        public static readonly Color LightGrayTextColor = Color.FromArgb(160, 160, 160);
        public static readonly Color SecondaryTextColor = Color.FromArgb(255, 255, 255);
        public static readonly Color SecondaryLightGrayTextColor = Color.FromArgb(224, 224, 224);
        public static readonly Color InfoTextColor = Color.FromArgb(34, 34, 34);
        public static readonly Color AlmostBlackColor = Color.FromArgb(41, 41, 41);
        /// <summary>
        /// The four-argument form puts alpha first, so this is white at alpha 125 of 255, about 49%
        /// opaque.
        /// </summary>
        public static readonly Color TransparentWhiteTextColor = Color.FromArgb(125, 255, 255, 255);
        public static readonly Color FifteenPercentBlackColor = Color.FromArgb(26, 0, 0, 0);
        public static readonly Color BackgroundBlack = Color.FromArgb(22, 22, 22);
        public static readonly Color SecondaryGray = Color.FromArgb(160, 160, 160);
        /// <summary>
        /// Alpha 0xCC is 204 of 255, which makes this 80% opaque black.
        /// </summary>
        public static readonly Color EightyPercentBlack = Color.FromArgb(0xCC, 0, 0, 0);
        /// <summary>
        /// Fully transparent black with every ARGB component 0. This differs from the framework's
        /// Color.Transparent, which has white RGB components, so the two do not compare equal.
        /// </summary>
        public static readonly Color Transparent = Color.FromArgb(0x00, 0x00, 0x00, 0x00);
        public static readonly Color GreenColor = Color.FromArgb(0x00, 0x99, 0x00);
        public static readonly Color BigButtonBackground = Color.FromArgb(0xec, 0x69, 0x1a);
        public static readonly Color BigButtonTextColor = Color.FromArgb(0xff, 0xff, 0xff);
        public static readonly Color ButtonRed = Color.FromArgb(0xd0, 0x02, 0x1b);
        public static readonly Color MenuButtonTextColor = Color.FromArgb(0xff, 0xff, 0xff);
        /// <summary>
        /// The explicit 0xff alpha gives the same opaque 65, 65, 65 that the three-argument form
        /// would give; DemoButtonBackground holds the same value.
        /// </summary>
        public static readonly Color ButtonDarkGrey = Color.FromArgb(0xff, 0x41, 0x41, 0x41);
        public static readonly Color DeleteButtonRed = Color.FromArgb(0xEE, 0x1B, 0x34);
        public static readonly Color ErrorMessageTextColor = Color.FromArgb(0xff, 0xff, 0xff);
        /// <summary>
        /// The only entry taken from a named framework color. System.Drawing's Color equality also
        /// compares the known-color name, so this does not equal a FromArgb(255, 255, 255) color
        /// such as MainBackground even though the ARGB values match.
        /// </summary>
        public static readonly Color TabHeaderBackgroundColor = Color.White;
        /// <summary>
        /// Black at alpha 23, about 9% opaque; the progress bar border below uses alpha 38, about
        /// 15%.
        /// </summary>
        public static readonly Color TabHeaderBorderColor = Color.FromArgb(23, 0, 0, 0);
        public static readonly Color TabHeaderTitleTextColor = Color.FromArgb(0x4a, 0x4a, 0x4a);
        public static readonly Color ProgressBarBorderColor = Color.FromArgb(38, 0, 0, 0);
        public static readonly Color ProgressBarStartColor = Color.FromArgb(0xFC, 0x4a, 0x1a);
        public static readonly Color ProgressBarEndColor = Color.FromArgb(0xE0, 0xA2, 0x20);
        /// <summary>
        /// White at alpha 127, about 50% opaque.
        /// </summary>
        public static readonly Color SplitScreenLevelIndicatorBackgroundColor = Color.FromArgb(127, 255, 255, 255);
        public static readonly Color BoxBackground = Color.FromArgb(0xff, 0xff, 0xff);
        /// <summary>
        /// Copies VeryLightGray, 245, 245, 245. This works only because VeryLightGray is declared
        /// above; a field read before its own initializer has run would give default(Color), which
        /// is Color.Empty.
        /// </summary>
        public static readonly Color BoxLightGrayBackground = VeryLightGray;
        /// <summary>
        /// Black at alpha 0x34, which is 52 of 255 and about 20% opaque.
        /// </summary>
        public static readonly Color FacilityBackgroundOverlayColor = Color.FromArgb(0x34, 0x00, 0x00, 0x00);
        public static readonly Color LoadingTextColor = Color.FromArgb(0xff, 0xff, 0xff);
        public static readonly Color LoadingVersionTextColor = Color.FromArgb(0xff, 0xff, 0xff);
        public static readonly Color PracticeWelcomeViewTextColor = Color.FromArgb(0xff, 0xff, 0xff);
        public static readonly Color PracticeBayNameTextColor = Color.FromArgb(0x4a, 0x4a, 0x4a);
        public static readonly Color PracticeBayNameCellSeperatorLineColor = Color.FromArgb(0xc1, 0xc1, 0xc1);
        public static readonly Color PracticeViewTitleColor = Color.FromArgb(0xff, 0xff, 0xff);
        public static readonly Color PracticeTempUserWarningTextColor = Color.FromArgb(0x41, 0x41, 0x41);
        public static readonly Color PracticePrimaryColor = Color.FromArgb(0xec, 0x69, 0x1a);
        /// <summary>
        /// Hex 58 90 DE is 88, 144, 222. PracticeTombstonesNormalizedTitleTextColor,
        /// ActivityTableColumnHeaderNormalizedTextColor and PremiumBallColor use the same blue,
        /// each written as its own literal.
        /// </summary>
        public static readonly Color PracticePrimaryNormalizedColor = Color.FromArgb(0x58, 0x90, 0xde);
        /// <summary>
        /// The top shadow fades from alpha 0x7f (127, about 50% black) at the start to fully
        /// transparent at the end.
        /// </summary>
        public static readonly Color TopShadowStartColor = Color.FromArgb(0x7f, 0x00, 0x00, 0x00);
        public static readonly Color TopShadowEndColor = Color.FromArgb(0x00, 0x00, 0x00, 0x00);
        public static readonly Color PracticeTableMenuBackground = Color.FromArgb(46, 46, 46);
        public static readonly Color PracticeTombstonesValueTextColor = Color.FromArgb(0x4a, 0x4a, 0x4a);
        public static readonly Color PracticeTombstonesTitleTextColor = Color.FromArgb(0xec, 0x69, 0x1a);
        public static readonly Color PracticeTombstonesNormalizedTitleTextColor = Color.FromArgb(0x58, 0x90, 0xde);
        public static readonly Color PracticeTombstonesUnitTextColor = Color.FromArgb(0xa0, 0xa0, 0xa0);
        public static readonly Color PracticePageIndicatorColor = Color.FromArgb(0xa6, 0xa6, 0xa6);
        public static readonly Color PracticePageSelectedColor = Color.FromArgb(0xff, 0xff, 0xff);
        public static readonly Color ParameterViewValueTextColor = Color.FromArgb(0xff, 0xff, 0xff);
        public static readonly Color ParameterViewTitleTextColor = Color.FromArgb(0xff, 0xff, 0xff);
        public static readonly Color ParameterViewUnitTextColor = Color.FromArgb(0xff, 0xff, 0xff);
        public static readonly Color DistanceTargetTextColor = Color.FromArgb(0x4a, 0x4a, 0x4a);
        public static readonly Color PlayerTabMainTextColor = Color.FromArgb(0x41, 0x41, 0x41);
        public static readonly Color PlayerTabSecondaryTextColor = Color.FromArgb(0xa0, 0xa0, 0xa0);
        /// <summary>
        /// Copied from PlayerTabMainTextColor at initialization, so it must stay below that field
        /// to get 65, 65, 65.
        /// </summary>
        public static readonly Color PlayerTabSelectedTextColor = PlayerTabMainTextColor;
        public static readonly Color PlayerTabSelectedIndicator = Color.FromArgb(38,38,38);
        public static readonly Color SignInTextColor = Color.FromArgb(0x6a, 0x6a, 0x6a);
        public static readonly Color PlayerInputFieldBottomBorder = Color.FromArgb(0x97, 0x97, 0x97);
        public static readonly Color PlayerInputFieldPlaceHolderTextColor = Color.FromArgb(0x41, 0x41, 0x41);
        public static readonly Color PlayerInputFieldCaptionTextColor = Color.FromArgb(160, 160, 160);
        public static readonly Color PlayerImageBorderColor = Color.FromArgb(0x41, 0x41, 0x41);
        public static readonly Color TermsAndConditionsTextColor = Color.FromArgb(160, 160, 160);
        public static readonly Color PlayerEditProfileActionTableBackgroundColor = Color.FromArgb(232, 232, 232);
        public static readonly Color PlayerEditProfileSignOutButtonTextColor = Color.FromArgb(0xEE, 0x1B, 0x34);
        public static readonly Color PlayerEditProfileDisclosureBackgroundColor = Color.FromArgb(0x41, 0x41, 0x41);
        public static readonly Color PlayerProfileOverviewBackgroundColor = Color.FromArgb(239, 239, 244);
        /// <summary>
        /// These entries reuse QuavitoColors values from SyvaTro.AppCore, except green, which is
        /// the local literal 43, 149, 38.
        /// </summary>
        public static readonly Color GamesPlayerColorOrange   = QuavitoColors.Orange;
        public static readonly Color GamesPlayerColorPurple   = QuavitoColors.PlayerBallPurple;
        public static readonly Color GamesPlayerColorGreen    = Color.FromArgb(43, 149, 38);
        public static readonly Color GamesPlayerColorBlue     = QuavitoColors.PlayerBallBlue;
        public static readonly Color GamesPlayerColorLightRed = QuavitoColors.PlayerBallLightRed;
        public static readonly Color GamesPlayerColorGray     = QuavitoColors.GreyBlack;
        
        /// <summary>
        /// Nine entries in this order: orange, purple, green, light red, gray, blue, then
        /// QuavitoColors.PlayerBallYellow, PlayerBallLightBlue and PlayerBallMint. The order
        /// differs from the field declarations above, so index 3 is light red, index 5 is blue, and
        /// any index of 9 or more is out of range. The list is an ImmutableList exposed as IList,
        /// so Add, Remove or an indexer set through that interface throws NotSupportedException
        /// instead of changing the shared palette.
        /// </summary>
        public static readonly IList<Color> GamesPlayersColors = ImmutableList.Create(
            GamesPlayerColorOrange,
            GamesPlayerColorPurple,
            GamesPlayerColorGreen,
            GamesPlayerColorLightRed,
            GamesPlayerColorGray,
            GamesPlayerColorBlue,
            QuavitoColors.PlayerBallYellow,
            QuavitoColors.PlayerBallLightBlue,
            QuavitoColors.PlayerBallMint
        );


        public static readonly Color PlayerSettingsHeaderTextColor = Color.FromArgb(74, 74, 74);
        public static readonly Color PlayerSettingsBorderColor = Color.FromArgb(232, 232, 232);

        public static readonly Color SettingsMenuOnSwitchColor = Color.FromArgb(0xec, 0x69, 0x1a);

        public static readonly Color PlayerLevelInfoTableHeaderColor = Color.FromArgb(243, 243, 243);
        public static readonly Color PlayerLevelInfoTableBorderColor = Color.FromArgb(232, 232, 232);

        public static readonly Color PremiumBallColor = Color.FromArgb(0x58, 0x90, 0xde);
        /// <summary>
        /// Black at alpha 0x4c, which is 76 of 255 and about 30% opaque.
        /// </summary>
        public static readonly Color MenuTextShadowColor = Color.FromArgb(0x4c, 0x00, 0x00, 0x00);

        /// <summary>
        /// Alpha 191, about 75%, over 34, 34, 34, the same RGB as InfoTextColor.
        /// </summary>
        public static readonly Color BallConversionBackgroundColor = Color.FromArgb(191, 34, 34, 34);

        public static readonly Color GameRulesBackground = Color.FromArgb(20, 20, 20);

        public static readonly Color PracticePremiumOffColor = Color.FromArgb(229, 229, 229);
        public static readonly Color PracticeNormalizationInfoTextColor = Color.FromArgb(65, 65, 65);
        public static readonly Color PracticeClubSelectionCellBackgroundColor = Color.FromArgb(255, 255, 255);
        public static readonly Color PracticeClubSelectionCellSelectedBackgroundColor = SyvaTroOrange;

        public static readonly Color ActivityTableViewClubSeriesColor = Color.FromArgb(255, 255, 255);
        public static readonly Color ActivityClubItemBorderColor = Color.FromArgb(238, 238, 238);
        public static readonly Color ActivityClubItemSelectedTextColor = Color.FromArgb(236, 105, 26);
        public static readonly Color ActivityEmptyTitleColor = DarkGrayTextColor;
        public static readonly Color ActivityTableCellBackgroundColor = Color.FromArgb(247, 247, 247);
        public static readonly Color ActivityTableColumnHeaderBackgroundColor = Color.FromArgb(243, 243, 243);
        public static readonly Color ActivityTableColumnHeaderBorderColor = Color.FromArgb(232, 232, 232);
        public static readonly Color ActivityTableColumnHeaderTextColor = SyvaTroOrange;
        public static readonly Color ActivityTableColumnHeaderNormalizedTextColor = Color.FromArgb(88, 144, 222);
        public static readonly Color ActivityCellTextColor = Color.FromArgb(0x4a, 0x4a, 0x4a);
        public static readonly Color ActivityCellHeaderUnitTextColor = Color.FromArgb(0xa0, 0xa0, 0xa0);
        public static readonly Color ActivityTableCellBorderColor = Color.FromArgb(0xEE, 0xEE, 0xEE);
        public static readonly Color ActivityRowFinishedColor = Color.FromArgb(160, 160, 160);
        public static readonly Color ActivityRowDateColor = Color.FromArgb(160, 160, 160);
        public static readonly Color ActivityBigTitleColor = Color.FromArgb(255, 255, 255);
        public static readonly Color ActivityTabRefreshIndicatorColor = Color.FromArgb(255, 255, 255);
        /// <summary>
        /// A lighter form of the top shadow: it fades from alpha 76 (about 30%) to fully
        /// transparent, compared with 127 for TopShadowStartColor.
        /// </summary>
        public static readonly Color ActivityCardTopShadowStartColor = Color.FromArgb(76, 0, 0, 0);
        public static readonly Color ActivityCardTopShadowEndColor = Color.FromArgb(0, 0, 0, 0);

        public static readonly Color GameTileTitleTextColor = Color.FromArgb(0xff, 0xff, 0xff);
        /// <summary>
        /// Unselected tab text is white at alpha 110, about 43%, while the selected text on the
        /// next line is opaque white.
        /// </summary>
        public static readonly Color GameLobbyTabButtonTextColor = Color.FromArgb(110, 255, 255, 255);
        public static readonly Color GameLobbyTabButtonSelectedTextColor = Color.FromArgb(255, 255, 255);
        public static readonly Color GameLobbyTabSelectedIndicatorColor = Color.FromArgb(236, 105, 26);
        public static readonly Color GameLobbyPlayerViewTextColor = Color.FromArgb(0x41, 0x41, 0x41);
        /// <summary>
        /// Alpha 178, about 70%, over 34, 34, 34.
        /// </summary>
        public static readonly Color GameTargetOverviewBackgroundColor = Color.FromArgb(178, 34, 34, 34);
        public static readonly Color GameTargetOverviewItemDividerColor = Color.FromArgb(160, 160, 160);
        /// <summary>
        /// This pair shares the RGB 0x45, 0x52, 0x29, which is 69, 82, 41, and only the alpha
        /// changes. It goes from 0 at the start to fully opaque at the end, the opposite direction
        /// from the top shadow pairs.
        /// </summary>
        public static readonly Color GameBullsEyePointsTableShadowStartColor = Color.FromArgb(0x00, 0x45, 0x52, 0x29);
        public static readonly Color GameBullsEyePointsTableShadowEndColor = Color.FromArgb(0xFF, 0x45, 0x52, 0x29);

        /// <summary>
        /// The default counter background is black at alpha 0x30 (48, about 19%); the other counter
        /// background is near-black 9, 9, 9 at alpha 143, about 56%.
        /// </summary>
        public static readonly Color GameShotCounterDefaultBackgroundColor = Color.FromArgb(0x30, 0x00, 0x00, 0x00);
        public static readonly Color GameShotCounterBackgroundColor = Color.FromArgb(143, 9, 9, 9);

        public static readonly Color ActivityReportTitleFontColor = Color.FromArgb(65, 65, 65);
        public static readonly Color ActivityReportDetailFontColor = Color.FromArgb(160, 160, 160);
        public static readonly Color ActivityReportBackgroundColor = Color.FromArgb(239, 239, 244);

        public static readonly Color SelectedBayBackgroundColor = SyvaTroOrange;
        public static readonly Color SelectedHitAreaBorderColor = SyvaTroOrange;
        public static readonly Color HitAreaBorderColor = Color.FromArgb(255, 255, 255);
        public static readonly Color NotSelectedBayBackgroundColor = Color.FromArgb(255, 255, 255);
        public static readonly Color SelectedBayTextColor = Color.FromArgb(255, 255, 255);
        public static readonly Color NotSelectedBayTextColor = Color.FromArgb(74, 74, 74);
        public static readonly Color SecondaryButtonBackgroundColor = Color.FromArgb(160, 160, 160);
        /// <summary>
        /// Confirm is the green 89, 171, 0. Cancel is 208, 2, 27, the same value as ButtonRed,
        /// DemoModeShotButtonColor and OutOfBoundsTitleTextColor.
        /// </summary>
        public static readonly Color ConfirmButtonBackgroundColor = Color.FromArgb(89, 171, 0);
        public static readonly Color CancelButtonBackgroundColor = Color.FromArgb(208, 2, 27);
        public static readonly Color DynamicBayShotCounterTextColor = Color.FromArgb(255, 255, 255);
        public static readonly Color DynamicBayOccupiedBayColor = Color.FromArgb(0xa0, 0xa0, 0xa0);

        public static readonly Color ClubColorDrivers = Color.FromArgb(156, 39, 176);
        public static readonly Color ClubColorWoods = Color.FromArgb(255, 45, 85);
        public static readonly Color ClubColorIrons = Color.FromArgb(0, 122, 255);
        public static readonly Color ClubColorHybrids = Color.FromArgb(88, 86, 214);
        public static readonly Color ClubColorWedges = Color.FromArgb(251, 166, 40);

        public static readonly Color BallViewBorderColor = Color.FromArgb(0xff, 0xff, 0xff);
        public static readonly Color DistanceLabelBackgroundColor = Color.FromArgb(0xff, 0xff, 0xff);

        public static readonly Color DemoButtonBackground = Color.FromArgb(0xFF, 0x41, 0x41, 0x41);
        public static readonly Color  DemoModeShotButtonColor = Color.FromArgb(0xD0, 0x02, 0x1B);

        /// <summary>
        /// Odd rows use gray 248 and even rows pure white, so alternating rows differ only
        /// slightly; the header is 242 and the filter 247.
        /// </summary>
        public static readonly Color LeaderboardOddRowColor = Color.FromArgb(0xF8, 0xF8, 0xF8);
        public static readonly Color LeaderboardEvenRowColor = Color.FromArgb(0xFF, 0xFF, 0xFF);
        public static readonly Color LeaderboardHeaderColor = Color.FromArgb(0xF2, 0xF2, 0xF2);
        public static readonly Color LeaderboardFilterColor = Color.FromArgb(0xF7, 0xF7, 0xF7);
        public static readonly Color LeaderboardValueColor = Color.FromArgb(65, 65, 65);
        public static readonly Color LeaderboardDisabledValueColor = Color.FromArgb(160, 160, 160);
        /// <summary>
        /// Black at alpha 60, about 24% opaque.
        /// </summary>
        public static readonly Color LeaderboardFilterShadowColor = Color.FromArgb(60, 0, 0, 0);

        public static readonly Color ActiveGrayButtonColor = Color.FromArgb(65, 65, 65);
        public static readonly Color PassiveGrayButtonColor = Color.FromArgb(160, 160, 160);

        /// <summary>
        /// White at alpha 185, about 73% opaque; the title on the next line repeats 208, 2, 27 with
        /// an explicit opaque alpha.
        /// </summary>
        public static readonly Color OutOfBoundsBackgroundColor = Color.FromArgb(185,255, 255, 255);
        public static readonly Color OutOfBoundsTitleTextColor = Color.FromArgb(255, 208, 2, 27);

        public static readonly Color AlertViewTitleTextColor = Color.FromArgb(0x22, 0x22, 0x22);
        public static readonly Color AlertViewMessageTextColor = Color.FromArgb(0xa0, 0xa0, 0xa0);
        /// <summary>
        /// Magenta 255, 0, 255 at alpha 85, about one third opaque.
        /// </summary>
        public static readonly Color AlertViewDebugBackgroundColor = Color.FromArgb(85, 255, 0, 255);

        /// <summary>
        /// Alpha 255 makes this opaque black, the same ARGB as DarkBackground.
        /// </summary>
        public static readonly Color ShadowColor = Color.FromArgb(255, 0, 0, 0);
        /// <summary>
        /// Both ripple colors are faint black: alpha 30 (about 12%) here and alpha 20 (about 8%)
        /// for the background.
        /// </summary>
        public static readonly Color RippleColor = Color.FromArgb(30, 0, 0, 0);
        public static readonly Color RippleBackgroundColor = Color.FromArgb(20, 0, 0, 0);

        public static readonly Color ChampionshipCardGradientStartColor = Color.FromArgb(58, 58, 58);
        public static readonly Color ChampionshipCardGradientEndColor = Color.FromArgb(19, 19, 19);

        public static readonly Color ProlileConsentsTableBackgroundColor = Color.FromArgb(239, 239, 244);
        public static readonly Color ProfileConsentsItemTextColor = Color.FromArgb(34, 34, 34);
        public static readonly Color ProfileConsentsItemDisclosureColor = Color.FromArgb(209, 209, 214);

        /// <summary>
        /// Gray 193 at alpha 65, about 25% opaque.
        /// </summary>
        public static readonly Color DistanceTypeContainerBackgroundColor = Color.FromArgb(65, 193, 193, 193);

        public static readonly Color PracticeReportHandleColor = Color.FromArgb(216, 216, 216);
        public static readonly Color PracticeReportCardHeaderTextColor = Color.FromArgb(34, 34, 34);
        public static readonly Color PracticeReportCardExpandCollapseAllTextColor = Color.FromArgb(193, 193, 193);
        public static readonly Color PracticeReportCardArrowColor = Color.FromArgb(65, 65, 65);
        /// <summary>
        /// The values 238, 27, 52 are the same red as DeleteButtonRed and
        /// PlayerEditProfileSignOutButtonTextColor, which are written in hex as 0xEE, 0x1B, 0x34.
        /// </summary>
        public static readonly Color PracticeReportCardWorstClubTextColor = Color.FromArgb(238, 27, 52);
        public static readonly Color PracticeReportCardGappingAverageDistanceIndicatorColor = Color.FromArgb(160, 160, 160);
        
        public static readonly Color DistanceIndicatorGrey = Color.FromArgb(224, 224, 224);

        public static readonly Color ShotSliderBackgroundColor = Color.FromArgb(65, 65, 65);
        public static readonly Color ShotSliderViewCellBackgroundColor = Color.FromArgb(53, 53, 53);

        public static readonly Color FindMyDistanceActionButtonDoneColor = Color.FromArgb(76, 175, 80);

         /// <summary>
         /// Black at alpha 153, which is 60% opaque.
         /// </summary>
         public static readonly Color KioskMembershipInfoOverlayColor = Color.FromArgb(153, 0, 0, 0);

         /// <summary>
         /// Black at alpha 36, about 14% opaque.
         /// </summary>
         public static readonly Color TotalColumnShadow = Color.FromArgb(36, 0, 0, 0);

         /// <summary>
         /// This is SyvaTroOrange's RGB at alpha 0x19 (25 of 255, about 10%), giving a light tint
         /// of the same hue as SelectedColumnBorderColor. If the brand orange changes, this literal
         /// has to be updated separately.
         /// </summary>
         public static readonly Color SelectedColumnBackgroundColor = Color.FromArgb(0x19, 0xEC, 0x69, 0x1A);
         /// <summary>
         /// Assigned from SyvaTroOrange, so it reads that field's value at initialization; it is
         /// declared below SyvaTroOrange, as the initialization order requires.
         /// </summary>
         public static readonly Color SelectedColumnBorderColor = SyvaTroOrange;
    }
}
