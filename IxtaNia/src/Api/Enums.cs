/*
 * Defines the enumerations used across the API's data: devices, products, game and challenge
 * modes, clubs, surfaces, cameras, rendering and lighting options, units and language. Every enum
 * carries Newtonsoft's StringEnumConverter, so JSON holds member names rather than integers.
 * Renaming a member therefore changes the serialized text, and reordering members with implicit
 * values changes their integer values. Product and PostProcess are bit flags, and their combined
 * values serialize as comma-separated names. Several enums end with a Count member that sits one
 * past their last real value.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace IxtaNia.Api
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum EntityID : short
    {
        WindManager = -3,
        Host = -2,
        None = -1,
        FirstGame = 0,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum PlayerDevice
    {
        None,
        SwingMeter,
        ControllerSwing,
        Syvatro4,
        SyvatroRange,
        TourSyvatro,
        TourRange,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    [Flags]
    public enum Product
    {
        None = 0,
        SyvatroSimulator = 2,
        VirtualGolfRange = 4,
        RenderStation = 8,
        BroadcastSuite = 16,
        AlraVex = 65536,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum ChallengeScore
    {
        None,
        Points,
        Money,
        DistanceToPin,
        DistanceFromTee,
        Quantity,
        Completion,
        Time,
        FlagsCaptured,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum ChallengeGame
    {
        None,
        ClosestToPin,
        LongestDrive,
        TargetChallenge,
        CaptureTheFlag,
        Bullseye,
        Minigolf,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum Club
    {
        None = 0,
        Drv = 1,
        _2W = 2,
        _3W = 3,
        _4W = 4,
        _5W = 5,
        _6W = 6,
        _7W = 7,
        _8W = 8,
        _9W = 9,
        _1H = 10,
        _2H = 11,
        _3H = 12,
        _4H = 13,
        _5H = 14,
        _6H = 15,
        _7H = 16,
        _8H = 17,
        _9H = 18,
        _1I = 19,
        _2I = 20,
        _3I = 21,
        _4I = 22,
        _5I = 23,
        _6I = 24,
        _7I = 25,
        _8I = 26,
        _9I = 27,
        _PW = 28,
        _SW = 29,
        _LW = 30,
        _50W = 31,
        _52W = 32,
        _54W = 33,
        _56W = 34,
        _58W = 35,
        _60W = 36,
        _64W = 37,
        Putt = 38,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum ColorTheme
    {
        Low,
        High,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum Compass
    {
        N,
        NE,
        E,
        SE,
        S,
        SW,
        W,
        NW,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum DebugLevel
    {
        None,
        Info,
        Full,
        Verbose,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum DefaultReflectionMode
    {
        Skybox,
        Custom,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum DistanceMarker
    {
        Always_On,
        Show_5_Seconds,
        Always_Off,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum Firmness
    {
        None,
        Soft,
        Normal,
        Hard,
        /// <summary>
        /// Count is 4, one past Hard.
        /// </summary>
        Count,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum FogMode
    {
        /// <summary>
        /// Linear starts at 1, so 0 has no name; Exponential and ExponentialSquared follow as 2 and
        /// 3.
        /// </summary>
        Linear = 1,
        Exponential,
        ExponentialSquared,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum Gender
    {
        /// <summary>
        /// With None at -1, Male is 0, Female is 1 and Count is 2.
        /// </summary>
        None = -1,
        Male,
        Female,
        Count,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum GameDifficulty
    {
        None,
        Beginner,
        Hacker,
        Amateur,
        Pro,
        Tour_Pro,
        /// <summary>
        /// Any follows Tour_Pro as 6.
        /// </summary>
        Any,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum GameBall
    {
        None,
        Individual,
        Better,
        Alternate,
        Scramble,
        Greensomes,
        Count,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum GamePlay
    {
        None,
        Normal,
        FastPlay,
        Roaming,
        Challenge,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum GamePutting
    {
        None,
        AutoRandom,
        Auto2Putt,
        AutoFixed,
        AutoHandicap,
        Manual,
        ManualAim,
        ManualInput,
        Count,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum GameScore
    {
        None,
        Match,
        Skins,
        Stroke,
        Challenge,
        OnCoursePractice,
        LongGamePractice,
        Stableford,
        Count,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum GameManualFinish
    {
        None,
        AutoChip,
        HitAShot,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum GreenQuality
    {
        None,
        User,
        Perfect,
        Realistic,
        Bumpy,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum Stimp
    {
        None = 0,
        /// <summary>
        /// Length6 is pinned to 6, so each LengthN has the value N up to Length12 = 12, and Count
        /// is 13. The values 1 to 5 have no name.
        /// </summary>
        Length6 = 6,
        Length7,
        Length8,
        Length9,
        Length10,
        Length11,
        Length12,
        Count,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum GreenGridOptions
    {
        Off,
        On,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum GridType
    {
        None,
        Lie,
        LowDensity,
        HighDensityNoBalls,
        HighDensityWithBalls,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum HazardType
    {
        /// <summary>
        /// None is -1, so OutOfBounds takes 0.
        /// </summary>
        None = -1,
        OutOfBounds,
        LateralWaterHazard,
        WaterHazard,
        DropZone,
        TwoClubs,
        FreeDrop,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum PlayCamera
    {
        None,
        Player,
        BroadcastTV,
        Follow,
        Drop,
        ChooseBall,
        Reverse,
        FlyBy,
        Aim,
        GreenOverview,
        HoleOverview,
        StartHoleOverview,
        ChallengeOverview,
        TopDrop,
        PostShot,
        PostHole,
        ClosestToPin,
        BullsEyeOverview,
        HoleOut,
        FadeOut,
        Free,
        BroadcastSuite,
        Render,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum ShotActivity
    {
        NormalShot,
        Mulligan,
        Rehit,
        Drop,
        Concede,
        Pickup,
        Gimme,
        AutoChip,
        AutoPutt,
        ManualPuttEntry,
        HoleOut,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum Surface
    {
        None = -1,
        Bushes,
        Concrete,
        Deeprough,
        Earth,
        Fairway,
        Fringe,
        Green,
        HoleCup,
        HoleLip,
        Leaves,
        Mulch,
        Pin,
        Pinestraw,
        Rock,
        Rough,
        Sand,
        Scrub,
        Semirough,
        Tee,
        Tree,
        Water,
        Wood,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum ShotType
    {
        None,
        Full,
        Splash,
        Chip,
        Putt,
        Pitch,
        Lob,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum TeamColor
    {
        /// <summary>
        /// None is -1, so Blue is 0 and Count is 9, the number of colours from Blue on.
        /// </summary>
        None = -1,
        Blue,
        Red,
        Purple,
        Green,
        Tangerine,
        SkyBlue,
        Teal,
        DarkPeriwinkle,
        SyvatroOrange,
        Count,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum TPSConnectionState
    {
        NotConnected,
        Connected,
        Disabled,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum SnapCamera
    {
        None,
        Forward,
        Landing,
        Reverse,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum WindMode
    {
        None,
        Calm,
        Breezy,
        StrongBreeze,
        Variable,
        Gusty,
        Windy,
        Stormy,
        Count,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    [Flags]
    public enum PostProcess
    {
        None = 0,
        TurfEffects = 0x1,
        SMAA = 0x2,
        Ansel = 0x4,
        StochasticSSR = 0x8,
        Tube = 0x10,
        /// <summary>
        /// 0x102 is SMAA (0x2) plus Fog (0x100), so this member is a preset of two flags rather
        /// than a single bit.
        /// </summary>
        RenderStation = 0x102,   // 258
        /// <summary>
        /// 0x80000000 exceeds int.MaxValue, so the unchecked cast yields the sign bit, -2147483648.
        /// Any combination containing it is negative.
        /// </summary>
        FlareLayer = unchecked((int)0x80000000),
        Fog = 0x100,   // 256
        Antialiasing = 0x200,   // 512
        AmbientOcclusion = 0x400,   // 1024
        ScreenSpaceReflection = 0x800,   // 2048
        DepthOfField = 0x1000,  // 4096
        MotionBlur = 0x2000,  // 8192
        EyeAdaptation = 0x4000,  // 16384
        Bloom = 0x8000,  // 32768
        ColorGrading = 0x10000,  // 65536
        UserLut = 0x20000,  // 131072
        ChromaticAberration = 0x40000,  // 262144
        Grain = 0x80000,  // 524288
        Vignette = 0x100000,  // 1048576
        Dithering = 0x200000,  // 2097152
        /// <summary>
        /// 0x3fff00 sets every bit from Fog (0x100) through Dithering (0x200000).
        /// </summary>
        PostProcess = 0x3fff00, // 4194048
        /// <summary>
        /// Clearing Antialiasing (0x200) and ScreenSpaceReflection (0x800) from 0x3fff00 leaves
        /// 0x3ff500.
        /// </summary>
        PostProcessNoTemporalEffects = PostProcess & ~(Antialiasing | ScreenSpaceReflection), // 4191488
        /// <summary>
        /// 0x3ff110 is Tube and Fog plus every bit from DepthOfField through Dithering. It leaves
        /// out Antialiasing, AmbientOcclusion and ScreenSpaceReflection.
        /// </summary>
        VirtualGolfRange = 0x3ff110, // 4190480
        /// <summary>
        /// 0x200 | 0x2000 | 0x4000 gives 0x6200.
        /// </summary>
        TemporalEffects = Antialiasing | MotionBlur | EyeAdaptation, // 25088
        /// <summary>
        /// These three bits (22 to 24) lie above the PostProcess range, so PostProcess does not
        /// include them.
        /// </summary>
        ResetTemporalEffects = 0x400000,  // 4194304
        AntialiasingFxaa = 0x800000,  // 8388608
        EyeAdaptationFixed = 0x1000000, // 16777216
        /// <summary>
        /// 0x3000a is SMAA (0x2), StochasticSSR (0x8), ColorGrading (0x10000) and UserLut
        /// (0x20000).
        /// </summary>
        TopView = 0x3000a, // 196618
        Capture = -2139095281,
        AnselCapture = -2144340705,
        All = -2143289569,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum LightType
    {
        Spot,
        Directional,
        Point,
        Area,
        /// <summary>
        /// Rectangle is set to 3, the same value as Area, so the two names are aliases and Disc
        /// continues at 4. A value of 3 serializes under only one of the two names.
        /// </summary>
        Rectangle = 3,
        Disc,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum RenderCameraType
    {
        /// <summary>
        /// Single cameras are powers of two. TopView (12) is HoleTopView | GreenTopView and All
        /// (15) is all four. With no Flags attribute here, other combinations have no name.
        /// </summary>
        None = 0,
        BroadcastCamera = 1,
        TeeShotPin = 2,
        HoleTopView = 4,
        GreenTopView = 8,
        TopView = 12,
        All = 15,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum RenderingPath
    {
        /// <summary>
        /// UsePlayerSettings is -1, so VertexLit takes 0.
        /// </summary>
        UsePlayerSettings = -1,
        VertexLit,
        Forward,
        DeferredLighting,
        DeferredShading,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum LightRenderMode
    {
        Auto,
        ForcePixel,
        ForceVertex,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum LightShadowResolution
    {
        /// <summary>
        /// FromQualitySettings is -1, so Low takes 0.
        /// </summary>
        FromQualitySettings = -1,
        Low,
        Medium,
        High,
        VeryHigh,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum LightShadows
    {
        None,
        Hard,
        Soft,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum Lighting
    {
        /// <summary>
        /// None is -1, so Afternoon is 0 and Evening is 1.
        /// </summary>
        None = -1,
        Afternoon,
        Evening,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum Tracer
    {
        None,
        Target,
        ShortComet,
        MediumComet,
        LongComet,
        FullComet,
        RangeComet,
        Broadcast,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum UnitDistance
    {
        /// <summary>
        /// Meters is 0, the value of an unassigned field of this type.
        /// </summary>
        Meters,
        Feet,
        YardsFeet,
        YardsFeetInches,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum UnitSpeed
    {
        /// <summary>
        /// MetersPerSecond is 0, the value of an unassigned field of this type.
        /// </summary>
        MetersPerSecond,
        MilesPerHour,
        KilometersPerHour,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum Language
    {
        /// <summary>
        /// English is pinned to 0, so German is 1, Japanese is 2 and Count is 3.
        /// </summary>
        English = 0,
        German,
        Japanese,
        Count,
    }

}
