/*
 * Central table of string identifiers for on-screen elements, grouped by screen into nested static
 * classes. Most groups declare a private tag such as "Game_" and build each public id by prefixing
 * it, so Game.ScoreCardId is "Game_ScoreCardId". A nested class can read its container's private
 * tag, which is how the ProfileTab subgroups extend ProfileTabTag. Every member is const, so
 * values are fixed at compile time and copied into each place that uses them. Top-level ids carry
 * no tag.
 */
namespace SyvaTro.DrivingRangeApp.Constants
{
    public static class Ids
    {
        /// <summary>
        /// The top-level values from here through SkipButton equal their member names exactly.
        /// </summary>
        public const string BackButton = "BackButton";
        public const string PracticeReportBottomBar = "PracticeReportBottomBar";
        public const string ActionButton = "ActionButton";
        public const string ActionButtonDone = "ActionButtonDone";
        public const string ShotList = "ShotList";
        public const string HomeButton = "HomeButton";
        public const string FindMyDistanceTrajectoryView = "FindMyDistanceTrajectoryView";
        public const string ContinueButton = "ContinueButton";
        public const string ClubSelectionContinueButton = "ClubSelectionContinueButton";
        public const string FmdInfoContinueButton = "FmdInfoContinueButton";
        public const string TargetSelectionConfirmButton = "TargetSelectionConfirmButton";
        public const string FmdWarmupReadyButton = "FmdWarmupReadyButton";
        public const string TargetSelectionOverlay = "TargetSelectionOverlay";
        public const string BaySelectionList = "BaySelectionList";
        public const string ClubSelectionList = "ClubSelectionList";
        public const string FindMyDistanceButton = "FindMyDistanceButton";
        public const string ConfirmButton = "ConfirmButton";
        public const string CancelButton = "CancelButton";
        public const string TabBar = "TabBar";
        public const string SettingsButton = "SettingsButton";
        public const string PlayerImageCircleView = "PlayerImageCircleView";
        public const string PlayOnRangeButton = "PlayOnRangeButton";
        public const string SkipButton = "SkipButton";
        /// <summary>
        /// From here on the values no longer match the member names. PracticeHome is "home" and
        /// CtfButton is "ctf", so trace these ids by their value.
        /// </summary>
        public const string SignInChip = "signInChip";
        public const string PracticeButton = "practice";
        public const string RangePracticeButton = "range_practice";
        public const string PracticeHome = "home";
        public const string SignOutButton = "signOutAvatarButton";
        public const string GamesButton = "games";
        public const string BullEyeButton = "bullseye";
        public const string HitItButton = "hitit";
        public const string CtfButton = "ctf";
        /// <summary>
        /// AddPlayerButton is "btnAddPlayer". It is a separate value from
        /// GameLobby.AddPlayerButtonId, which is "GameLobby_AddPlayerButtonId".
        /// </summary>
        public const string AddPlayerButton = "btnAddPlayer";
        public const string StartGameButton = "btnStartGame";
        public const string HowToPlayContinueButton = "gameHowToPlayContinue";
        public const string GamePracticeHomeButton = "cvMenuItemHome";
        public const string InactiveUserPopupButton = "inactiveUserPopupButton";
        public const string QuitGameButton = "btnQuitGame";
        public const string WelcomeSiteText = "welcomeViewSiteNameTextView";

        /// <summary>
        /// Each id here is ActivityTabTag plus a suffix ending in capital "ID", so
        /// ActivityTabTitleId is "ActivityTab_TitleID".
        /// </summary>
        public static class ActivityTab
        {
            private const string ActivityTabTag = "ActivityTab_";
            public const string ActivityTabTitleId = ActivityTabTag + "TitleID";
            public const string ActivityTabEmptyImageId = ActivityTabTag + "ImageEmptyID";
            public const string ActivityTabEmptyTitleId = ActivityTabTag + "TitleEmptyID";
            public const string ActivityTabEmptyDescriptionId = ActivityTabTag + "DescriptionEmptyID";
            public const string ActivityTabTableId = ActivityTabTag + "TableID";

            /// <summary>
            /// Row ids use their own tag rather than ActivityTabTag, so NameId is
            /// "ActivityRow_NameId", with no "ActivityTab_" in front and a lowercase "Id" ending.
            /// </summary>
            public class ActivityRow
            {
                private const string ActivityRowTag = "ActivityRow_";
                public const string NameId = ActivityRowTag + "NameId";
                public const string DateId = ActivityRowTag + "DateId";
                public const string DescriptionId = ActivityRowTag + "DescriptionId";
                public const string DeleteId = ActivityRowTag + "DeleteId";
            }

            /// <summary>
            /// The suffixes repeat "GameResult_", so the title id comes out as
            /// "ActivityGameResult_GameResult_TitleID". It is distinct from the GameResult group's
            /// own ids further down.
            /// </summary>
            public class ActivityGameResult
            {
                private const string ActivityGameResultTag = "ActivityGameResult_";
                public const string ActivityGameResultTitleId = ActivityGameResultTag + "GameResult_TitleID";
                public const string ActivityGameResultLeaderboardTabId = ActivityGameResultTag + "GameResult_LeaderboardID";
                public const string ActivityGameResultOverviewTabId = ActivityGameResultTag + "GameResult_OverviewID";
            }
        }

        public static class Practice
        {
            private const string PracticeTag = "Practice_";
            /// <summary>
            /// The first six ids in this group do not use PracticeTag, so HomeButtonId is just
            /// "HomeButtonId". HitAShotLabelId, by contrast, is "Practice_HitAShotLabelId".
            /// </summary>
            public const string HomeButtonId = "HomeButtonId";
            public const string DeleteShotButtonId = "DeleteShotButtonId";
            public const string ViewButtonId = "ViewButtonId";
            public const string ConvertButtonId = "ConvertButtonId";
            public const string ClubButtonId = "ClubButtonId";
            public const string TargetButtonId = "TargetButtonId";
            public const string HitAShotLabelId = PracticeTag + "HitAShotLabelId";
            public const string BayLabelId = PracticeTag + "BayLabelId";
            /// <summary>
            /// Ends in an underscore: "Practice_ClubItemId_". This is the same shape as
            /// HomeView.GameId, which the HomeView group extends with game names.
            /// </summary>
            public const string PracticeSelectableClubId = PracticeTag + "ClubItemId_";
            public const string CloseClubSelectionButtonId = PracticeTag + "CloseClubSelectionButtonId";
            public const string DistanceTypeSettingsButtonId = PracticeTag + "DistanceTypeSettingsButtonId";

            /// <summary>
            /// Views ids use only ViewsTag and not PracticeTag, so TopButtonId is
            /// "Views_TopButtonId".
            /// </summary>
            public class Views
            {
                private const string ViewsTag = "Views_";
                public const string TopButtonId = ViewsTag + "TopButtonId";
                public const string DownLineButtonId = ViewsTag + "DownLineButtonId";
                public const string TableButtonId = ViewsTag + "TableButtonId";
                public const string DataTilesButtonId = ViewsTag + "DataTilesButtonId";
            }
        }

        /// <summary>
        /// CloseButton is "BaySelection_CloseButtonId". BayItemId, "BaySelection_BayItemId_", ends
        /// in an underscore like Practice.PracticeSelectableClubId.
        /// </summary>
        public static class BaySelection
        {
            private const string BaySelectionTag = "BaySelection_";
            public const string CloseButton = BaySelectionTag + "CloseButtonId";
            public const string TitleLabelId = BaySelectionTag + "TitleLabelId";
            public const string BayItemId = BaySelectionTag + "BayItemId_";
        }

        /// <summary>
        /// Two ids that share the tag and differ only in suffix: "BayTypeSelection_BayId" and
        /// "BayTypeSelection_GrassId".
        /// </summary>
        public static class BayTypeSelection
        {
            private const string BayTypeSelectionTag = "BayTypeSelection_";
            public const string BayId = BayTypeSelectionTag + "BayId";
            public const string GrassId = BayTypeSelectionTag + "GrassId";
        }

        /// <summary>
        /// Written out in full with no tag constant, though it has the same tag-plus-suffix shape
        /// as the tagged groups.
        /// </summary>
        public static class ConnectScreen
        {
            public const string ConnectingTitleId = "ConnectScreen_ConnectingTitleId";
        }

        /// <summary>
        /// Demo ids carry no tag. The DemoInfo ids below all start with "DemoInfo_".
        /// </summary>
        public static class Demo
        {
            public const string DemoExitButton = "DemoExitButton";
            public const string DemoHitShotButton = "DemoHitShotButton";
        }

        /// <summary>
        /// StartDemoButtonId is "DemoInfo_StartDemoButtonId".
        /// </summary>
        public static class DemoInfo
        {
            private const string DemoInfoTag = "DemoInfo_";
            public const string TitleId = DemoInfoTag + "TitleId";
            public const string StartDemoButtonId = DemoInfoTag + "StartDemoButtonId";
        }

        /// <summary>
        /// The member names drop the Id suffix but the values keep it, so PageTitle is
        /// "FacilityTab_TitleID" and EmailButton is "FacilityTab_EmailButtonID".
        /// </summary>
        public static class FacilityTab
        {
            private const string FacilityTabTag = "FacilityTab_";
            public const string PageTitle = FacilityTabTag + "TitleID";
            public const string PhoneNumberButton = FacilityTabTag + "PhoneNumberButtonID";
            public const string ShopPhoneNumberButton = FacilityTabTag + "ShopPhoneNumberButtonID";
            public const string EmailButton = FacilityTabTag + "EmailButtonID";
            public const string WebsiteButton = FacilityTabTag + "WebsiteButtonID";
            public const string AddressButton = FacilityTabTag + "AddressButtonID";
            public const string SyvaTroWebButton = FacilityTabTag + "SyvaTroWebButtonID";
            public const string FacilityLogoImage = FacilityTabTag + "FacilityLogoImageID";
            public const string PhonePopupId = FacilityTabTag + "PhonePopupID";
            public const string DemoFacilityNameId = FacilityTabTag + "DemoFacilityNameID";
        }

        /// <summary>
        /// Every id is "Game_" plus its member name, for example "Game_SmallScoreCardUnitId".
        /// </summary>
        public static class Game
        {
            private const string GameTag = "Game_";
            public const string ScoreCardId = GameTag + "ScoreCardId";
            public const string NameCardId = GameTag + "NameCardId";
            public const string RoundCardId = GameTag + "RoundCardId";
            public const string ActiveLeaderboardCardId = GameTag + "ActiveLeaderboardCardId";
            public const string SmallScoreCardNumberId = GameTag + "SmallScoreCardNumberId";
            public const string SmallScoreCardUnitId = GameTag + "SmallScoreCardUnitId";
        }

        /// <summary>
        /// These are "GameDistanceCounter_ValueId" and "GameDistanceCounter_UnitId". Do not confuse
        /// them with GameParameter's "Parameter_ValueId" and "Parameter_UnitId".
        /// </summary>
        public static class GameDistanceCounter
        {
            private const string GameDistanceCounterTag = "GameDistanceCounter_";
            public const string HitItTextId = GameDistanceCounterTag + "HitItTextId";
            public const string ValueId = GameDistanceCounterTag + "ValueId";
            public const string UnitId = GameDistanceCounterTag + "UnitId";
        }

        /// <summary>
        /// Its StartGameButtonId is "GameHowTo_StartGameButtonId". This differs from GameLobby's
        /// "GameLobby_StartGameButtonId" and from the top-level StartGameButton, "btnStartGame".
        /// </summary>
        public static class GameHowTo
        {
            private const string GameHowToTag = "GameHowTo_";
            public const string StartGameButtonId = GameHowToTag + "StartGameButtonId";
        }

        /// <summary>
        /// The two title values, "PLAYERS" and "SETTINGS", are upper case and take no tag. The rest
        /// start with "GameLobby_".
        /// </summary>
        public static class GameLobby
        {
            private const string GameLobbyTag = "GameLobby_";
            public const string GameLobbyPlayersTitle = "PLAYERS";
            public const string GameLobbySettingsTitle = "SETTINGS";
            public const string GameLobbySettingsDecreaseRoundNumber = GameLobbyTag + "Settings_DecreaseRoundNumber";
            public const string GameLobbySettingsIncreaseRoundNumber = GameLobbyTag + "Settings_IncreaseRoundNumber";
            public const string GameLobbySettingsRoundNumber = GameLobbyTag + "Settings_RoundNumber";
            /// <summary>
            /// A prefix ending in an underscore: "GameLobby_Settings_Type_".
            /// </summary>
            public const string GameLobbySettingsTypePrefix = GameLobbyTag + "Settings_Type_";
            public const string AddPlayerButtonId = GameLobbyTag + "AddPlayerButtonId";
            public const string StartGameButtonId = GameLobbyTag + "StartGameButtonId";
        }

        /// <summary>
        /// The tag is "Parameter_", not "GameParameter_", so TitleId is "Parameter_TitleId".
        /// </summary>
        public static class GameParameter
        {
            private const string GameParameterTag = "Parameter_";
            public const string ValueId = GameParameterTag + "ValueId";
            public const string TitleId = GameParameterTag + "TitleId";
            public const string UnitId = GameParameterTag + "UnitId";
        }

        /// <summary>
        /// These ids end in capital "ID", as in "GameResult_QuitGameButtonID". The top-level
        /// QuitGameButton is the separate value "btnQuitGame".
        /// </summary>
        public static class GameResult
        {
            private const string GameResultTag = "GameResult_";
            public const string PlayAgainButtonId = GameResultTag + "PlayAgainButtonID";
            public const string ShareResultsButtonId = GameResultTag + "ShareResultsButtonID";
            public const string QuitGameButtonId = GameResultTag + "QuitGameButtonID";
        }

        /// <summary>
        /// GameId is itself a tag built on HomeTag, and the three game buttons extend it, so
        /// BullseyeButtonId is "HomeView_Game_BullsEye". Those suffixes match the ActivityType
        /// members BullsEye, HitIt and CaptureTheFlag.
        /// </summary>
        public static class HomeView
        {
            private const string HomeTag = "HomeView_";
            public const string GameId = HomeTag + "Game_";
            public const string TryTheDemoButtonId = HomeTag + "TryTheDemoButtonId";
            public const string PracticeButtonId = HomeTag + "PracticeButtonId";
            public const string ChampionshipButtonId = HomeTag + "ChampionshipButtonId";
            public const string FindMyDistanceButtonId = HomeTag + "FindMyDistanceButtonId";
            public const string TableId = HomeTag + "TableId";
            public const string BullseyeButtonId = GameId + "BullsEye";
            public const string HitItButtonId = GameId + "HitIt";
            public const string CaptureTheFlagButtonId = GameId + "CaptureTheFlag";
        }

        /// <summary>
        /// A single id, "HomeViewTab_KioskSignOutButtonTextID".
        /// </summary>
        public static class HomeViewTab
        {
            private const string HomeViewTabTag = "HomeViewTab_";
            public const string KioskSignOutButtonTextId = HomeViewTabTag + "KioskSignOutButtonTextID";
        }

        /// <summary>
        /// The tag constant is spelled LeaderBoardTag, but its value is "Leaderboard_". Member
        /// names and suffixes can differ: IntervalFilter is "Leaderboard_Interval" and GamesFilter
        /// is "Leaderboard_Game".
        /// </summary>
        public static class Leaderboard
        {
            private const string LeaderBoardTag = "Leaderboard_";
            public const string Title = LeaderBoardTag + "Title";
            public const string IntervalFilter = LeaderBoardTag + "Interval";
            public const string LocationFilter = LeaderBoardTag + "Location";
            public const string GamesFilter = LeaderBoardTag + "Game";
            public const string GamesFilterTable = LeaderBoardTag + "GamesFilterTable";
            public const string IntervalFilterTable = LeaderBoardTag + "IntervalFilterTable";
            public const string LocationFilterTable = LeaderBoardTag + "LocationFilterTable";
            public const string CheckedItem = LeaderBoardTag + "CheckedItem";
            public const string FilterValueItem = LeaderBoardTag + "FilterValueItem";
        }

        /// <summary>
        /// One id per main tab, each equal to the tag plus the member name, for example
        /// "MainTab_Facility".
        /// </summary>
        public static class MainTab
        {
            private const string MainTabTag = "MainTab_";
            public const string Profile = MainTabTag + "Profile";
            public const string Activity = MainTabTag + "Activity";
            public const string Home = MainTabTag + "Home";
            public const string Leaderboard = MainTabTag + "Leaderboard";
            public const string Facility = MainTabTag + "Facility";
        }

        /// <summary>
        /// NoThanksButtonId is "PartnerView_NoThanksButtonId".
        /// </summary>
        public static class PartnerView
        {
            private const string PartnerViewTag = "PartnerView_";
            public const string NoThanksButtonId = PartnerViewTag + "NoThanksButtonId";
            public const string CreateProfileButtonId = PartnerViewTag + "CreateProfileButtonId";
        }

        /// <summary>
        /// The tag is "PopupTab_", so ConfirmButtonId is "PopupTab_ConfirmButtonId". It is separate
        /// from the top-level ConfirmButton, whose value is "ConfirmButton".
        /// </summary>
        public static class PopupTab
        {
            private const string PopupTag = "PopupTab_";
            public const string ConfirmButtonId = PopupTag + "ConfirmButtonId";
            public const string CancelButtonId = PopupTag + "CancelButtonId";
        }

        /// <summary>
        /// ProfileTabTag is private, but the nested groups below prefix their own tags with it,
        /// since C# lets a nested type read its container's private members. For example,
        /// ChangePassword.TitleId is "ProfileTab_ChangePassword_TitleID".
        /// </summary>
        public static class ProfileTab
        {
            private const string ProfileTabTag = "ProfileTab_";
            public const string ProfileTabTitleId = ProfileTabTag + "TitleID";
            public const string ProfileTabViewMaybeId = ProfileTabTag + "maybe_playerTabView_ID";
            public const string ProfileEditId = ProfileTabTag + "EditProfile_ID";
            public const string ProfileTabTabCreateId = ProfileTabTag + "TabCreateID";
            public const string ProfileTabTabSettingsId = ProfileTabTag + "TabSettingsID";
            public const string ProfileTabPlayerLevelId = ProfileTabTag + "PlayerLevel_ID";
            /// <summary>
            /// Both StatView ids end in underscores: "ProfileTab_StatView_Header_" and
            /// "ProfileTab_StatView_Number_".
            /// </summary>
            public const string ProfileTabStatViewHeaderPrefix = ProfileTabTag + "StatView_Header_";
            public const string ProfileTabStatViewNumberPrefix = ProfileTabTag + "StatView_Number_";
            /// <summary>
            /// This one takes no tag; its value is plain "TotalMeters".
            /// </summary>
            public const string PlayerProfileTotalMeters = "TotalMeters";

            public static class ChangePassword
            {
                private const string ChangePasswordTag = ProfileTabTag + "ChangePassword_";
                public const string TitleId = ChangePasswordTag + "TitleID";
                public const string CurrentPasswordId = ChangePasswordTag + "CurrentID";
                public const string NewPasswordId = ChangePasswordTag + "NewID";
                public const string RepeatPasswordId = ChangePasswordTag + "RepeatID";
                public const string ChangePasswordButtonId = ChangePasswordTag + "ButtonID";
            }

            /// <summary>
            /// The chained tag gives values such as
            /// "ProfileTab_CreateProfileWithEmail_UsernameEditID". Some suffixes are shortened:
            /// TermsConditionBtnId ends in "TermsConditBtnID", and ReceiveUpdatesFromSyvatroId ends
            /// in "RcvUpdatesSyvatroLabelID".
            /// </summary>
            public static class CreateProfileWithEmail
            {
                private const string CreateProfileWithEmailTag = ProfileTabTag + "CreateProfileWithEmail_";
                public const string UsernameEditId = CreateProfileWithEmailTag + "UsernameEditID";
                public const string UsernameMessageId = CreateProfileWithEmailTag + "UsernameMsgID";
                public const string UsernameErrorId = CreateProfileWithEmailTag + "UsernameErrID";
                public const string UsernameConfirmedId = CreateProfileWithEmailTag + "UsernameConfirmID";
                public const string TermsConditionBtnId = CreateProfileWithEmailTag + "TermsConditBtnID";
                public const string TermsConditionLinkId = CreateProfileWithEmailTag + "TermsConditLinkID";
                public const string ReceiveUpdatesFromSyvatroId = CreateProfileWithEmailTag + "RcvUpdatesSyvatroLabelID";
                public const string CreateProfileButtonId = CreateProfileWithEmailTag + "CreateBtnID";
                public const string EmailId = CreateProfileWithEmailTag + "EmailID";
                public const string EmailErrorId = CreateProfileWithEmailTag + "EmailErrorID";
                public const string EmailConfirmedId = CreateProfileWithEmailTag + "EmailConfirmedID";
                public const string EmailMessageId = CreateProfileWithEmailTag + "EmailMessageID";
                public const string EmailHintId = CreateProfileWithEmailTag + "EmailHintID";
                public const string PasswordId = CreateProfileWithEmailTag + "PasswordID";
                public const string PasswordErrorId = CreateProfileWithEmailTag + "PasswordErrorID";
                public const string PasswordConfirmedId = CreateProfileWithEmailTag + "PasswordConfirmedID";
                public const string PasswordMessageId = CreateProfileWithEmailTag + "PasswordMessageID";
                public const string PasswordHintId = CreateProfileWithEmailTag + "PasswordHintID";
            }

            /// <summary>
            /// CreateWithFacebookId is "ProfileTab_CreateTab_CreateWithFaceBookID", with a capital
            /// B in the value only. ReadAndUnderstoodButtonId ends in "ReadUnderstoodID".
            /// </summary>
            public static class CreateTab
            {
                private const string CreateTabTag = ProfileTabTag + "CreateTab_";
                public const string CreateWithFacebookId = CreateTabTag + "CreateWithFaceBookID";
                public const string SignInId = CreateTabTag + "SignInID";
                public const string CreateWithEmailButtonId = CreateTabTag + "CreateWithEmailID";
                public const string ReadAndUnderstoodButtonId = CreateTabTag + "ReadUnderstoodID";
                public const string CloseButtonId = CreateTabTag + "CloseButtonID";
            }

            /// <summary>
            /// There is no tag here and none from ProfileTab either, so VersionId is just
            /// "VersionId".
            /// </summary>
            public static class SettingsTab
            {
                public const string VersionId = "VersionId";
                public const string PrivacyNoticeId = "PrivacyNoticeId";
                public const string TermsAndConditionsId = "TermsAndConditionsId";

                /// <summary>
                /// Building blocks kept as separate strings: four prefixes ending in underscores,
                /// plus plain section and item names. Nothing here joins them. Concatenating
                /// SectionTextPrefix and SectionUnits, for instance, gives
                /// "Section_Header_Text_Units".
                /// </summary>
                public static class Meta
                {
                    public const string SectionTextPrefix = "Section_Header_Text_";
                    public const string SectionTogglePrefix = "Section_Header_Toggle_";
                    public const string ItemCheckBoxPrefix = "Item_CheckBox_";
                    public const string ItemTextPrefix = "Item_Text_";
                    public const string SectionUnits = "Units";
                    public const string ItemUnitsMetric = "Metric";
                    public const string ItemUnitsEuropean = "European";
                    public const string ItemUnitsUs = "Us";
                    public const string ItemUnitsJapanese = "Japanese";
                    public const string ItemUnitsKorean = "Korean";
                    public const string ItemUnitsEuropeanKilometer = "EuropeanKilometer";
                    public const string SectionLanguage = "Language";
                    public const string ItemLanguageEnglish = "English";
                    public const string ItemLanguageGerman = "German";
                    /// <summary>
                    /// Holds "Japanese", the same value as ItemUnitsJapanese, so that string alone
                    /// cannot tell the units and language sections apart.
                    /// </summary>
                    public const string ItemLanguageJapanese = "Japanese";
                    public const string ItemLanguageFrench = "French";
                    public const string ItemLanguageSpanish = "Spanish";
                    /// <summary>
                    /// Both Chinese values contain a space, for example "Chinese Simplified".
                    /// </summary>
                    public const string ItemLanguageChineseSimplified = "Chinese Simplified";
                    public const string ItemLanguageChineseTraditional = "Chinese Traditional";
                    public const string SectionConfirmationTone = "ConfirmationTone";
                    public const string SectionVoiceOver = "VoiceOver";
                }
            }

            /// <summary>
            /// EmailId is "ProfileTab_SignIn_EmailID", distinct from
            /// CreateProfileWithEmail.EmailId, which is
            /// "ProfileTab_CreateProfileWithEmail_EmailID".
            /// </summary>
            public static class SignIn
            {
                private const string SignInTag = ProfileTabTag + "SignIn_";
                public const string EmailId = SignInTag + "EmailID";
                public const string PasswordId = SignInTag + "PasswordID";
                public const string ForgotPwdId = SignInTag + "ForgotPwdID";
                public const string SignInButtonId = SignInTag + "SignInButtonID";
                public const string SignInWithFacebookId = SignInTag + "SignInWithFacebookID";
            }
        }

        /// <summary>
        /// A single id, "Welcome_WelcomeToLabelId". The top-level WelcomeSiteText,
        /// "welcomeViewSiteNameTextView", has no tag.
        /// </summary>
        public static class Welcome
        {
            private const string WelcomeTag = "Welcome_";
            public const string WelcomeToLabelId = WelcomeTag + "WelcomeToLabelId";
        }
    }
}
