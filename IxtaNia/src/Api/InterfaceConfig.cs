/*
 * Switches for the front end: which buttons, menus, ads, tiles and overlays show, which input
 * methods are on, plus language, product, networking backend and colour theme. It is a plain
 * property bag, so every bool starts false and every number starts at zero until set.
 */
namespace IxtaNia.Api
{
    public class InterfaceConfig
    {
        public bool ShowClubSelector { get; set; }
        public bool ShowHamburgerMenu { get; set; }
        public bool ShowPostShotButtons { get; set; }
        public bool ShowEndGameButtonsOnScorecard { get; set; }
        /// <summary>
        /// Only for use by front-end
        /// </summary>
        public bool ShowEmbeddedTargets { get; set; }
        public bool ShowBannerAds { get; set; }
        /// <summary>
        /// Auto recenter on holeflyby/camera play?
        /// </summary>
        public bool AutoFlyBy { get; set; }
        /// <summary>
        /// Delay for the shot timer in seconds
        /// </summary>
        public int ShotDelayTimer { get; set; }
        public bool UseInternalFrontEndUI { get; set; }
        public bool AllowAddPlayersFromFrontEndUI { get; set; }
        public bool ShowBroadcastTiles { get; set; }
        public bool ShowTrackingStatusMessages { get; set; }
        public bool ShowWindAndLieInMinimap { get; set; }
        public float ScaleMinimapWhileAiming { get; set; }
        public bool ShowButtonsOnFlyby { get; set; }
        public bool UseBayHeightFromGround { get; set; }
        public bool AutoPickBestBall { get; set; }
        public bool TouchScreenController { get; set; }
        public bool GameController { get; set; }
        /// <summary>
        /// ThreeClick sits alongside TouchScreenController and GameController as an independent
        /// flag; nothing here makes these input modes exclusive.
        /// </summary>
        public bool ThreeClick { get; set; }
        public Language Language { get; set; }
        public bool DisablePuttingSettings { get; set; }
        public Product Product { get; set; }
        /// <summary>
        /// Backend is a [Flags] enum, so this one value can hold Lidgren and Syvatro together.
        /// </summary>
        public Backend Backend { get; set; }
        public ColorTheme ColorTheme { get; set; }
        public bool TournamentUI { get; set; }
        public bool CanPlayAgain { get; set; }
    }
}
