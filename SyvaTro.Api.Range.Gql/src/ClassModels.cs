/*
 * Plain data classes that Newtonsoft.Json fills from, and writes back to, camelCase JSON
 * describing equipment, activities, courses, facilities, driving-range layouts, handicap records
 * and leaderboard pages. Most properties carry a JsonProperty attribute that fixes the JSON key
 * and sets Required.Default, so a key may be absent or null without error, and an absent key
 * leaves the property at its C# default. Classes nest by reference: an activity holds a Course,
 * which holds Holes and Tees, and handicap records hold Scorecards, Facilities and further
 * handicap records. No class here has constructors, logic or validation, so no rule about which
 * values belong together is enforced at this level.
 */
using System;
using System.Collections.Generic;
using SyvaTro.Api.Range.Abstractions.Data;

namespace SyvaTro.Api.Range.Gql
{
    /// <summary>
    /// Holds an address as free-form strings; with Required.Default on each, a document lacking,
    /// say, stateCode deserializes with that property null instead of failing.
    /// </summary>
    public class Address
    {
        /// <summary>
        /// The attribute name matches the C# name, so renaming the C# property leaves the JSON key
        /// unchanged; this holds for every attributed property in these classes.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("street", Required = Newtonsoft.Json.Required.Default)]
        public string street { get; set; }
 
        [Newtonsoft.Json.JsonProperty("zipCode", Required = Newtonsoft.Json.Required.Default)]
        public string zipCode { get; set; }
 
        [Newtonsoft.Json.JsonProperty("city", Required = Newtonsoft.Json.Required.Default)]
        public string city { get; set; }
 
        [Newtonsoft.Json.JsonProperty("stateCode", Required = Newtonsoft.Json.Required.Default)]
        public string stateCode { get; set; }
 
        [Newtonsoft.Json.JsonProperty("countryCode", Required = Newtonsoft.Json.Required.Default)]
        public string countryCode { get; set; }
 
        /// <summary>
        /// countryCode and countryName are filled independently; nothing here derives one from the
        /// other, so either can be null while the other is set.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("countryName", Required = Newtonsoft.Json.Required.Default)]
        public string countryName { get; set; }
    }

    /// <summary>
    /// Wraps one TournamentGameSettings object under the key gameSettings; it is a different type
    /// from the GameSettings class that CoursePlayActivity uses.
    /// </summary>
    public class AdvancedSettings
    {
        [Newtonsoft.Json.JsonProperty("gameSettings", Required = Newtonsoft.Json.Required.Default)]
        public TournamentGameSettings gameSettings { get; set; }
    }

    /// <summary>
    /// Groups equipment into four lists. A list whose key is absent stays null rather than empty,
    /// so code iterating clubs or balls has to check for null first.
    /// </summary>
    public class AllEquipment
    {
        [Newtonsoft.Json.JsonProperty("clubs", Required = Newtonsoft.Json.Required.Default)]
        public System.Collections.Generic.List<Club> clubs { get; set; }
 
        [Newtonsoft.Json.JsonProperty("balls", Required = Newtonsoft.Json.Required.Default)]
        public System.Collections.Generic.List<Ball> balls { get; set; }
 
        /// <summary>
        /// Retired clubs arrive in their own list, while each Club also carries its own isRetired
        /// flag; the two are separate values that this class does not cross-check.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("retiredClubs", Required = Newtonsoft.Json.Required.Default)]
        public System.Collections.Generic.List<Club> retiredClubs { get; set; }
 
        [Newtonsoft.Json.JsonProperty("retiredBalls", Required = Newtonsoft.Json.Required.Default)]
        public System.Collections.Generic.List<Ball> retiredBalls { get; set; }
    }

    /// <summary>
    /// Ball and Club share id, type, playerId, displayName, isRetired, createdAt and lastUpdatedAt;
    /// Ball adds ballType as a plain string where Club has a nested ClubHead.
    /// </summary>
    public class Ball : Node
    {
        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.Default)]
        public string id { get; set; }
 
        [Newtonsoft.Json.JsonProperty("ballType", Required = Newtonsoft.Json.Required.Default)]
        public string ballType { get; set; }
 
        [Newtonsoft.Json.JsonProperty("type", Required = Newtonsoft.Json.Required.Default)]
        public string type { get; set; }
 
        [Newtonsoft.Json.JsonProperty("playerId", Required = Newtonsoft.Json.Required.Default)]
        public string playerId { get; set; }
 
        [Newtonsoft.Json.JsonProperty("displayName", Required = Newtonsoft.Json.Required.Default)]
        public string displayName { get; set; }
 
        /// <summary>
        /// A non-nullable bool: a document with no isRetired key deserializes as false, which
        /// cannot be told apart from an explicit false.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("isRetired", Required = Newtonsoft.Json.Required.Default)]
        public bool isRetired { get; set; }
 
        /// <summary>
        /// Timestamps here stay raw strings, unlike the DateTimeOffset values in
        /// DrivingRangesMetadata, so parsing and any offset handling fall to the code that reads
        /// them.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("createdAt", Required = Newtonsoft.Json.Required.Default)]
        public string createdAt { get; set; }
 
        [Newtonsoft.Json.JsonProperty("lastUpdatedAt", Required = Newtonsoft.Json.Required.Default)]
        public string lastUpdatedAt { get; set; }
    }

    /// <summary>
    /// Camera pose kept as float lists with no fixed length, so a two- or four-element position
    /// deserializes as readily as a three-element one; any length check belongs to the code that
    /// reads them.
    /// </summary>
    public class Camera
    {
        [Newtonsoft.Json.JsonProperty("position", Required = Newtonsoft.Json.Required.Default)]
        public System.Collections.Generic.List<float> position { get; set; }
 
        [Newtonsoft.Json.JsonProperty("lookAt", Required = Newtonsoft.Json.Required.Default)]
        public System.Collections.Generic.List<float> lookAt { get; set; }
 
        [Newtonsoft.Json.JsonProperty("up", Required = Newtonsoft.Json.Required.Default)]
        public System.Collections.Generic.List<float> up { get; set; }
 
        /// <summary>
        /// fieldOfView and roll are non-nullable floats: an absent key gives 0, and a JSON null for
        /// either makes Newtonsoft throw a JsonSerializationException instead of deserializing.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("fieldOfView", Required = Newtonsoft.Json.Required.Default)]
        public float fieldOfView { get; set; }
 
        [Newtonsoft.Json.JsonProperty("roll", Required = Newtonsoft.Json.Required.Default)]
        public float roll { get; set; }
    }

    /// <summary>
    /// Its head is a nested ClubHead whose type and kind are strings, so no fixed set of allowed
    /// values is checked during deserialization.
    /// </summary>
    public class Club : Node
    {
        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.Default)]
        public string id { get; set; }
 
        [Newtonsoft.Json.JsonProperty("clubHead", Required = Newtonsoft.Json.Required.Default)]
        public ClubHead clubHead { get; set; }
 
        [Newtonsoft.Json.JsonProperty("type", Required = Newtonsoft.Json.Required.Default)]
        public string type { get; set; }
 
        [Newtonsoft.Json.JsonProperty("playerId", Required = Newtonsoft.Json.Required.Default)]
        public string playerId { get; set; }
 
        [Newtonsoft.Json.JsonProperty("displayName", Required = Newtonsoft.Json.Required.Default)]
        public string displayName { get; set; }
 
        [Newtonsoft.Json.JsonProperty("isRetired", Required = Newtonsoft.Json.Required.Default)]
        public bool isRetired { get; set; }
 
        [Newtonsoft.Json.JsonProperty("createdAt", Required = Newtonsoft.Json.Required.Default)]
        public string createdAt { get; set; }
 
        [Newtonsoft.Json.JsonProperty("lastUpdatedAt", Required = Newtonsoft.Json.Required.Default)]
        public string lastUpdatedAt { get; set; }
    }

    public class ClubHead
    {
        [Newtonsoft.Json.JsonProperty("type", Required = Newtonsoft.Json.Required.Default)]
        public string type { get; set; }
 
        [Newtonsoft.Json.JsonProperty("kind", Required = Newtonsoft.Json.Required.Default)]
        public string kind { get; set; }
    }

    /// <summary>
    /// Both paging flags are non-nullable, so a response without them reads as having no next and
    /// no previous page, the same as a single complete page.
    /// </summary>
    public class CollectionSegmentInfo
    {
        [Newtonsoft.Json.JsonProperty("hasNextPage", Required = Newtonsoft.Json.Required.Default)]
        public bool hasNextPage { get; set; }
 
        [Newtonsoft.Json.JsonProperty("hasPreviousPage", Required = Newtonsoft.Json.Required.Default)]
        public bool hasPreviousPage { get; set; }
    }

    /// <summary>
    /// Carries a numeric summary plus a nested TestResult. Unlike the other activity classes, its
    /// last two properties have no JsonProperty attribute, so Newtonsoft maps them by property name
    /// through whatever contract resolver is configured.
    /// </summary>
    public class CombineTestActivity : PlayerActivity, Node
    {
        /// <summary>
        /// longestDrive, maxClubSpeed and score are non-nullable floats: an absent key yields 0, so
        /// a 0 here is indistinguishable from a value that was never sent.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("longestDrive", Required = Newtonsoft.Json.Required.Default)]
        public float longestDrive { get; set; }
 
        [Newtonsoft.Json.JsonProperty("maxClubSpeed", Required = Newtonsoft.Json.Required.Default)]
        public float maxClubSpeed { get; set; }
 
        [Newtonsoft.Json.JsonProperty("score", Required = Newtonsoft.Json.Required.Default)]
        public float score { get; set; }

        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.Default)]
        public string id { get; set; }

        /// <summary>
        /// time is a non-nullable DateTimeOffset; when the key is absent it stays at
        /// default(DateTimeOffset) rather than null.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("time", Required = Newtonsoft.Json.Required.Default)]
        public System.DateTimeOffset time { get; set; }

        [Newtonsoft.Json.JsonProperty("kind", Required = Newtonsoft.Json.Required.Default)]
        public ActivityKind kind { get; set; }

        /// <summary>
        /// Still serialized without an attribute, since Newtonsoft includes public properties by
        /// default; under the default resolver its key is the C# name dynamicReportPath.
        /// </summary>
        public String dynamicReportPath { get; set; }

        /// <summary>
        /// TestResult and the three classes that follow have no attributes at all and depend on the
        /// same name-based mapping.
        /// </summary>
        public TestResult testResult { get; set; }
    }

    /// <summary>
    /// estimatedHcp is a double here, while HcpRecord keeps its handicap values as float, so a
    /// value copied from this class into those fields is narrowed and can lose precision.
    /// </summary>
    public class TestResult
    {
        public double estimatedHcp { get; set; }
        public DateTimeOffset time { get; set; }
        public List<TargetsItem> targets { get; set; }
    }

    /// <summary>
    /// One target within a test result, with its per-stroke details kept in strokes.
    /// </summary>
    public class TargetsItem
    {
        /// <summary>
        /// Id is the only capitalised property in these classes: Newtonsoft writes it as "Id" under
        /// the default resolver and, when reading, falls back to a case-insensitive match, so an
        /// "id" key still fills it; a string that is not a valid GUID makes deserialization fail.
        /// </summary>
        public Guid Id { get; set; }
        public string definition { get; set; }
        public TargetType type { get; set; }
        public string unit { get; set; }
        /// <summary>
        /// distance and distance2 are whole numbers and unit is a free string; no code here
        /// converts either distance according to unit.
        /// </summary>
        public int distance { get; set; }
        public int distance2 { get; set; }
        /// <summary>
        /// score and consistency are stored as given rather than computed from strokes, so changing
        /// the stroke list alone leaves them as they were.
        /// </summary>
        public double score { get; set; }
        public double consistency { get; set; }

        public List<TargetStroke> strokes { get; set; }
    }

    public class TargetStroke
    {
        public int score { get; set; }
        /// <summary>
        /// Nullable so that a stroke without a measured distance stays null instead of reading as
        /// 0; a JSON null deserializes cleanly here, whereas the same null on the int score would
        /// throw.
        /// </summary>
        public float? distanceFromPin { get; set; }
        public ProStroke stroke { get; set; }
    }

    /// <summary>
    /// A single image and an images list exist side by side, and neither is filled from the other.
    /// </summary>
    public class Course
    {
        [Newtonsoft.Json.JsonProperty("displayName", Required = Newtonsoft.Json.Required.Default)]
        public string displayName { get; set; }
 
        [Newtonsoft.Json.JsonProperty("description", Required = Newtonsoft.Json.Required.Default)]
        public string description { get; set; }
 
        [Newtonsoft.Json.JsonProperty("version", Required = Newtonsoft.Json.Required.Default)]
        public string version { get; set; }
 
        [Newtonsoft.Json.JsonProperty("courseIdentifier", Required = Newtonsoft.Json.Required.Default)]
        public string courseIdentifier { get; set; }
 
        [Newtonsoft.Json.JsonProperty("image", Required = Newtonsoft.Json.Required.Default)]
        public MediaResource image { get; set; }
 
        [Newtonsoft.Json.JsonProperty("images", Required = Newtonsoft.Json.Required.Default)]
        public System.Collections.Generic.List<MediaResource> images { get; set; }
 
        [Newtonsoft.Json.JsonProperty("videos", Required = Newtonsoft.Json.Required.Default)]
        public System.Collections.Generic.List<MediaResource> videos { get; set; }
 
        [Newtonsoft.Json.JsonProperty("worldLocation", Required = Newtonsoft.Json.Required.Default)]
        public LatLon worldLocation { get; set; }
 
        [Newtonsoft.Json.JsonProperty("defaultTees", Required = Newtonsoft.Json.Required.Default)]
        public DefaultTees defaultTees { get; set; }
 
        /// <summary>
        /// Nullable, so a course without a difficulty value keeps null rather than 0.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("difficulty", Required = Newtonsoft.Json.Required.Default)]
        public Nullable<int> difficulty { get; set; }
 
        /// <summary>
        /// This resolves to the Environment class in this namespace, not System.Environment,
        /// because a type declared in the enclosing namespace takes precedence over one imported by
        /// using System.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("environment", Required = Newtonsoft.Json.Required.Default)]
        public Environment environment { get; set; }
 
        [Newtonsoft.Json.JsonProperty("holes", Required = Newtonsoft.Json.Required.Default)]
        public System.Collections.Generic.List<Hole> holes { get; set; }
 
        [Newtonsoft.Json.JsonProperty("tees", Required = Newtonsoft.Json.Required.Default)]
        public System.Collections.Generic.List<Tee> tees { get; set; }
 
        [Newtonsoft.Json.JsonProperty("createdAt", Required = Newtonsoft.Json.Required.Default)]
        public string createdAt { get; set; }
 
        [Newtonsoft.Json.JsonProperty("dbId", Required = Newtonsoft.Json.Required.Default)]
        public string dbId { get; set; }
    }

    /// <summary>
    /// An activity for a round of play on a course. Every score property is Nullable&lt;int&gt;, so
    /// a score that is unknown or unused stays null instead of 0; for example, a round can carry
    /// grossScore 72 and stablefordPoints null.
    /// </summary>
    public class CoursePlayActivity : PlayerActivity, Node
    {
        [Newtonsoft.Json.JsonProperty("scorecard", Required = Newtonsoft.Json.Required.Default)]
        public Scorecard scorecard { get; set; }
 
        [Newtonsoft.Json.JsonProperty("grossScore", Required = Newtonsoft.Json.Required.Default)]
        public Nullable<int> grossScore { get; set; }
 
        [Newtonsoft.Json.JsonProperty("netScore", Required = Newtonsoft.Json.Required.Default)]
        public Nullable<int> netScore { get; set; }
 
        [Newtonsoft.Json.JsonProperty("stablefordPoints", Required = Newtonsoft.Json.Required.Default)]
        public Nullable<int> stablefordPoints { get; set; }
 
        [Newtonsoft.Json.JsonProperty("toPar", Required = Newtonsoft.Json.Required.Default)]
        public Nullable<int> toPar { get; set; }
 
        [Newtonsoft.Json.JsonProperty("netToPar", Required = Newtonsoft.Json.Required.Default)]
        public Nullable<int> netToPar { get; set; }
 
        [Newtonsoft.Json.JsonProperty("stablefordToPar", Required = Newtonsoft.Json.Required.Default)]
        public Nullable<int> stablefordToPar { get; set; }
 
        [Newtonsoft.Json.JsonProperty("matchScore", Required = Newtonsoft.Json.Required.Default)]
        public Nullable<int> matchScore { get; set; }
 
        [Newtonsoft.Json.JsonProperty("skinsScore", Required = Newtonsoft.Json.Required.Default)]
        public Nullable<int> skinsScore { get; set; }
 
        /// <summary>
        /// numberOfHolesToPlay and thruHole are plain ints: an absent key gives 0, so a thruHole of
        /// 0 reads the same whether it was sent as 0 or left out.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("numberOfHolesToPlay", Required = Newtonsoft.Json.Required.Default)]
        public int numberOfHolesToPlay { get; set; }
 
        [Newtonsoft.Json.JsonProperty("thruHole", Required = Newtonsoft.Json.Required.Default)]
        public int thruHole { get; set; }
 
        [Newtonsoft.Json.JsonProperty("gameSettings", Required = Newtonsoft.Json.Required.Default)]
        public GameSettings gameSettings { get; set; }
 
        /// <summary>
        /// A nullable bool with three states: true, false, or null when the document omits it.
        /// tournament is a separate object, and nothing here sets one from the other.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("isInTournament", Required = Newtonsoft.Json.Required.Default)]
        public Nullable<bool> isInTournament { get; set; }
 
        [Newtonsoft.Json.JsonProperty("tournament", Required = Newtonsoft.Json.Required.Default)]
        public Tournament tournament { get; set; }
 
        [Newtonsoft.Json.JsonProperty("course", Required = Newtonsoft.Json.Required.Default)]
        public Course course { get; set; }

        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.Default)]
        public string id { get; set; }

        [Newtonsoft.Json.JsonProperty("time", Required = Newtonsoft.Json.Required.Default)]
        public System.DateTimeOffset time { get; set; }

        [Newtonsoft.Json.JsonProperty("kind", Required = Newtonsoft.Json.Required.Default)]
        public ActivityKind kind { get; set; }
    }

    /// <summary>
    /// Holds an id and a name plus another DbRef under clone, so references can chain to any depth.
    /// A chain of distinct objects serializes fine, but if clone leads back to the same instance,
    /// Newtonsoft's default reference-loop handling throws during serialization.
    /// </summary>
    public class DbRef
    {
        [Newtonsoft.Json.JsonProperty("clone", Required = Newtonsoft.Json.Required.Default)]
        public DbRef clone { get; set; }
 
        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.Default)]
        public string id { get; set; }
 
        [Newtonsoft.Json.JsonProperty("name", Required = Newtonsoft.Json.Required.Default)]
        public string name { get; set; }
    }

    /// <summary>
    /// Three plain strings; nothing here links them to entries in Course.tees.
    /// </summary>
    public class DefaultTees
    {
        [Newtonsoft.Json.JsonProperty("male", Required = Newtonsoft.Json.Required.Default)]
        public string male { get; set; }
 
        [Newtonsoft.Json.JsonProperty("female", Required = Newtonsoft.Json.Required.Default)]
        public string female { get; set; }
 
        [Newtonsoft.Json.JsonProperty("course", Required = Newtonsoft.Json.Required.Default)]
        public string course { get; set; }
    }

    /// <summary>
    /// One bay view of a driving-range layout. It has the same properties as
    /// DrivingRangeMetadataViewType plus siteLocation, so a property added to one class is not
    /// present on the other.
    /// </summary>
    public class DrivingRangeMetadataBay
    {
        [Newtonsoft.Json.JsonProperty("image", Required = Newtonsoft.Json.Required.Default)]
        public DrivingRangeMetadataImage image { get; set; }
 
        [Newtonsoft.Json.JsonProperty("bayName", Required = Newtonsoft.Json.Required.Default)]
        public string bayName { get; set; }
 
        [Newtonsoft.Json.JsonProperty("bayId", Required = Newtonsoft.Json.Required.Default)]
        public string bayId { get; set; }
 
        /// <summary>
        /// distanceString, resolution, aspect and angle are strings, not numbers, so any arithmetic
        /// on them needs parsing first.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("distanceString", Required = Newtonsoft.Json.Required.Default)]
        public string distanceString { get; set; }
 
        [Newtonsoft.Json.JsonProperty("type", Required = Newtonsoft.Json.Required.Default)]
        public string type { get; set; }
 
        [Newtonsoft.Json.JsonProperty("resolution", Required = Newtonsoft.Json.Required.Default)]
        public string resolution { get; set; }
 
        [Newtonsoft.Json.JsonProperty("aspect", Required = Newtonsoft.Json.Required.Default)]
        public string aspect { get; set; }
 
        [Newtonsoft.Json.JsonProperty("hitAreaId", Required = Newtonsoft.Json.Required.Default)]
        public string hitAreaId { get; set; }
 
        [Newtonsoft.Json.JsonProperty("hitAreaName", Required = Newtonsoft.Json.Required.Default)]
        public string hitAreaName { get; set; }
 
        [Newtonsoft.Json.JsonProperty("angle", Required = Newtonsoft.Json.Required.Default)]
        public string angle { get; set; }
 
        /// <summary>
        /// A float list with no enforced length; this is the only property that this class has and
        /// DrivingRangeMetadataViewType lacks.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("siteLocation", Required = Newtonsoft.Json.Required.Default)]
        public System.Collections.Generic.List<float> siteLocation { get; set; }
 
        [Newtonsoft.Json.JsonProperty("name", Required = Newtonsoft.Json.Required.Default)]
        public string name { get; set; }
 
        /// <summary>
        /// A list of key-value pairs rather than a dictionary, so duplicate keys and their order
        /// survive a round trip.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("tags", Required = Newtonsoft.Json.Required.Default)]
        public System.Collections.Generic.List<KeyValuePairOfStringAndString> tags { get; set; }
 
        [Newtonsoft.Json.JsonProperty("camera", Required = Newtonsoft.Json.Required.Default)]
        public Camera camera { get; set; }
    }

    /// <summary>
    /// Holds both a path and a uri string with integer dimensions; absent width or height reads as
    /// 0, so code computing width / height must guard against a zero height.
    /// </summary>
    public class DrivingRangeMetadataImage
    {
        [Newtonsoft.Json.JsonProperty("path", Required = Newtonsoft.Json.Required.Default)]
        public string path { get; set; }
 
        [Newtonsoft.Json.JsonProperty("uri", Required = Newtonsoft.Json.Required.Default)]
        public string uri { get; set; }
 
        [Newtonsoft.Json.JsonProperty("width", Required = Newtonsoft.Json.Required.Default)]
        public int width { get; set; }
 
        [Newtonsoft.Json.JsonProperty("height", Required = Newtonsoft.Json.Required.Default)]
        public int height { get; set; }
    }

    /// <summary>
    /// The same properties as DrivingRangeMetadataBay, minus siteLocation; DrivingRangesMetadata
    /// uses it for the side, top and splash views.
    /// </summary>
    public class DrivingRangeMetadataViewType
    {
        [Newtonsoft.Json.JsonProperty("image", Required = Newtonsoft.Json.Required.Default)]
        public DrivingRangeMetadataImage image { get; set; }
 
        [Newtonsoft.Json.JsonProperty("bayName", Required = Newtonsoft.Json.Required.Default)]
        public string bayName { get; set; }
 
        [Newtonsoft.Json.JsonProperty("bayId", Required = Newtonsoft.Json.Required.Default)]
        public string bayId { get; set; }
 
        [Newtonsoft.Json.JsonProperty("distanceString", Required = Newtonsoft.Json.Required.Default)]
        public string distanceString { get; set; }
 
        [Newtonsoft.Json.JsonProperty("type", Required = Newtonsoft.Json.Required.Default)]
        public string type { get; set; }
 
        [Newtonsoft.Json.JsonProperty("resolution", Required = Newtonsoft.Json.Required.Default)]
        public string resolution { get; set; }
 
        [Newtonsoft.Json.JsonProperty("aspect", Required = Newtonsoft.Json.Required.Default)]
        public string aspect { get; set; }
 
        [Newtonsoft.Json.JsonProperty("hitAreaId", Required = Newtonsoft.Json.Required.Default)]
        public string hitAreaId { get; set; }
 
        [Newtonsoft.Json.JsonProperty("hitAreaName", Required = Newtonsoft.Json.Required.Default)]
        public string hitAreaName { get; set; }
 
        [Newtonsoft.Json.JsonProperty("angle", Required = Newtonsoft.Json.Required.Default)]
        public string angle { get; set; }
 
        [Newtonsoft.Json.JsonProperty("name", Required = Newtonsoft.Json.Required.Default)]
        public string name { get; set; }
 
        [Newtonsoft.Json.JsonProperty("tags", Required = Newtonsoft.Json.Required.Default)]
        public System.Collections.Generic.List<KeyValuePairOfStringAndString> tags { get; set; }
 
        [Newtonsoft.Json.JsonProperty("camera", Required = Newtonsoft.Json.Required.Default)]
        public Camera camera { get; set; }
    }

    /// <summary>
    /// A driving-range layout: bay views grouped under launch, landing, side and top, one splash
    /// view, site identifiers, a UTM coordinate, hit-area polygons and named heights. The launch
    /// and landing lists use DrivingRangeMetadataBay, which has siteLocation; side, top and splash
    /// use DrivingRangeMetadataViewType, which does not.
    /// </summary>
    public class DrivingRangesMetadata
    {
        [Newtonsoft.Json.JsonProperty("launch", Required = Newtonsoft.Json.Required.Default)]
        public System.Collections.Generic.List<DrivingRangeMetadataBay> launch { get; set; }
 
        [Newtonsoft.Json.JsonProperty("landing", Required = Newtonsoft.Json.Required.Default)]
        public System.Collections.Generic.List<DrivingRangeMetadataBay> landing { get; set; }
 
        [Newtonsoft.Json.JsonProperty("side", Required = Newtonsoft.Json.Required.Default)]
        public System.Collections.Generic.List<DrivingRangeMetadataViewType> side { get; set; }
 
        [Newtonsoft.Json.JsonProperty("top", Required = Newtonsoft.Json.Required.Default)]
        public System.Collections.Generic.List<DrivingRangeMetadataViewType> top { get; set; }
 
        [Newtonsoft.Json.JsonProperty("splash", Required = Newtonsoft.Json.Required.Default)]
        public DrivingRangeMetadataViewType splash { get; set; }
 
        [Newtonsoft.Json.JsonProperty("courseName", Required = Newtonsoft.Json.Required.Default)]
        public string courseName { get; set; }
 
        [Newtonsoft.Json.JsonProperty("courseId", Required = Newtonsoft.Json.Required.Default)]
        public string courseId { get; set; }
 
        [Newtonsoft.Json.JsonProperty("siteKey", Required = Newtonsoft.Json.Required.Default)]
        public string siteKey { get; set; }
 
        [Newtonsoft.Json.JsonProperty("siteId", Required = Newtonsoft.Json.Required.Default)]
        public string siteId { get; set; }
 
        [Newtonsoft.Json.JsonProperty("coordinates", Required = Newtonsoft.Json.Required.Default)]
        public UtmModel3DCoordinate coordinates { get; set; }
 
        [Newtonsoft.Json.JsonProperty("hitAreas", Required = Newtonsoft.Json.Required.Default)]
        public System.Collections.Generic.List<HitArea> hitAreas { get; set; }
 
        [Newtonsoft.Json.JsonProperty("heights", Required = Newtonsoft.Json.Required.Default)]
        public System.Collections.Generic.List<HeightPoint> heights { get; set; }
 
        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.Default)]
        public string id { get; set; }
 
        /// <summary>
        /// Unlike Ball, Club, Course and Facility, which keep createdAt as a string, this class
        /// parses both timestamps to DateTimeOffset, so a malformed timestamp fails deserialization
        /// here instead of later.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("createdAt", Required = Newtonsoft.Json.Required.Default)]
        public System.DateTimeOffset createdAt { get; set; }
 
        [Newtonsoft.Json.JsonProperty("lastUpdatedAt", Required = Newtonsoft.Json.Required.Default)]
        public System.DateTimeOffset lastUpdatedAt { get; set; }
    }

    /// <summary>
    /// Points to a report through four strings: reportId, type, subject and reportLink, none of
    /// them checked for format.
    /// </summary>
    public class DynamicReportActivity : PlayerActivity, Node
    {
        [Newtonsoft.Json.JsonProperty("reportId", Required = Newtonsoft.Json.Required.Default)]
        public string reportId { get; set; }
 
        [Newtonsoft.Json.JsonProperty("type", Required = Newtonsoft.Json.Required.Default)]
        public string type { get; set; }
 
        [Newtonsoft.Json.JsonProperty("subject", Required = Newtonsoft.Json.Required.Default)]
        public string subject { get; set; }
 
        [Newtonsoft.Json.JsonProperty("reportLink", Required = Newtonsoft.Json.Required.Default)]
        public string reportLink { get; set; }

        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.Default)]
        public string id { get; set; }

        [Newtonsoft.Json.JsonProperty("time", Required = Newtonsoft.Json.Required.Default)]
        public System.DateTimeOffset time { get; set; }

        [Newtonsoft.Json.JsonProperty("kind", Required = Newtonsoft.Json.Required.Default)]
        public ActivityKind kind { get; set; }
    }

    /// <summary>
    /// Both properties are reference types and stay null when the JSON omits them.
    /// </summary>
    public class Environment
    {
        [Newtonsoft.Json.JsonProperty("lighting", Required = Newtonsoft.Json.Required.Default)]
        public Lighting lighting { get; set; }
 
        [Newtonsoft.Json.JsonProperty("wind", Required = Newtonsoft.Json.Required.Default)]
        public Compass wind { get; set; }
    }

    /// <summary>
    /// Contact details, address, location, sub-locations and bays; email and both phone numbers are
    /// unchecked strings.
    /// </summary>
    public class Facility : LocationInterfaceType, Node
    {
        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.Default)]
        public string id { get; set; }
 
        [Newtonsoft.Json.JsonProperty("name", Required = Newtonsoft.Json.Required.Default)]
        public string name { get; set; }
 
        [Newtonsoft.Json.JsonProperty("description", Required = Newtonsoft.Json.Required.Default)]
        public string description { get; set; }
 
        [Newtonsoft.Json.JsonProperty("email", Required = Newtonsoft.Json.Required.Default)]
        public string email { get; set; }
 
        [Newtonsoft.Json.JsonProperty("address", Required = Newtonsoft.Json.Required.Default)]
        public Address address { get; set; }
 
        [Newtonsoft.Json.JsonProperty("phoneNumber", Required = Newtonsoft.Json.Required.Default)]
        public string phoneNumber { get; set; }
 
        [Newtonsoft.Json.JsonProperty("shopPhoneNumber", Required = Newtonsoft.Json.Required.Default)]
        public string shopPhoneNumber { get; set; }
 
        [Newtonsoft.Json.JsonProperty("logoUrl", Required = Newtonsoft.Json.Required.Default)]
        public string logoUrl { get; set; }
 
        [Newtonsoft.Json.JsonProperty("worldLocation", Required = Newtonsoft.Json.Required.Default)]
        public LatLon worldLocation { get; set; }
 
        /// <summary>
        /// locations and bays are separate lists, and an absent key leaves either null rather than
        /// empty.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("locations", Required = Newtonsoft.Json.Required.Default)]
        public System.Collections.Generic.List<Location> locations { get; set; }
 
        [Newtonsoft.Json.JsonProperty("bays", Required = Newtonsoft.Json.Required.Default)]
        public System.Collections.Generic.List<Bay> bays { get; set; }
 
        [Newtonsoft.Json.JsonProperty("createdAt", Required = Newtonsoft.Json.Required.Default)]
        public string createdAt { get; set; }
 
        [Newtonsoft.Json.JsonProperty("dbId", Required = Newtonsoft.Json.Required.Default)]
        public string dbId { get; set; }
    }

    /// <summary>
    /// Settings are mostly strings, so the allowed values for gamePlay, gameBall, gameScore, pins,
    /// mulligans and units are not checked during deserialization.
    /// </summary>
    public class GameSettings
    {
        [Newtonsoft.Json.JsonProperty("gamePlay", Required = Newtonsoft.Json.Required.Default)]
        public string gamePlay { get; set; }
 
        [Newtonsoft.Json.JsonProperty("gameBall", Required = Newtonsoft.Json.Required.Default)]
        public string gameBall { get; set; }
 
        [Newtonsoft.Json.JsonProperty("gameScore", Required = Newtonsoft.Json.Required.Default)]
        public string gameScore { get; set; }
 
        /// <summary>
        /// teamSize is a non-nullable int, so an absent key gives 0 rather than null.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("teamSize", Required = Newtonsoft.Json.Required.Default)]
        public int teamSize { get; set; }
 
        /// <summary>
        /// holes is a count and selectedHoles is an explicit list, and nothing here checks that
        /// they agree; holes 9 with selectedHoles [1, 2, 3] deserializes without complaint.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("holes", Required = Newtonsoft.Json.Required.Default)]
        public int holes { get; set; }
 
        [Newtonsoft.Json.JsonProperty("selectedHoles", Required = Newtonsoft.Json.Required.Default)]
        public System.Collections.Generic.List<int> selectedHoles { get; set; }
 
        [Newtonsoft.Json.JsonProperty("pins", Required = Newtonsoft.Json.Required.Default)]
        public string pins { get; set; }
 
        [Newtonsoft.Json.JsonProperty("mulligans", Required = Newtonsoft.Json.Required.Default)]
        public string mulligans { get; set; }
 
        [Newtonsoft.Json.JsonProperty("units", Required = Newtonsoft.Json.Required.Default)]
        public string units { get; set; }
 
        [Newtonsoft.Json.JsonProperty("puttingSettings", Required = Newtonsoft.Json.Required.Default)]
        public PuttingSettings puttingSettings { get; set; }
    }

    /// <summary>
    /// One page of a multi-round leaderboard: tournament info, rounds, players and paging values.
    /// </summary>
    public class GetMultiRoundTournamentLeaderboardResponse
    {
        [Newtonsoft.Json.JsonProperty("tournament", Required = Newtonsoft.Json.Required.Default)]
        public LeaderboardTournamentInfo tournament { get; set; }

        [Newtonsoft.Json.JsonProperty("rounds", Required = Newtonsoft.Json.Required.Default)]
        public System.Collections.Generic.List<LeaderboardRoundInfo> rounds { get; set; }

        [Newtonsoft.Json.JsonProperty("players", Required = Newtonsoft.Json.Required.Default)]
        public System.Collections.Generic.List<LeaderboardPlayerInfo> players { get; set; }

        /// <summary>
        /// page, pageSize and pageCount are nullable, so a response without paging can leave all
        /// three null.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("page", Required = Newtonsoft.Json.Required.Default)]
        public Nullable<int> page { get; set; }

        [Newtonsoft.Json.JsonProperty("pageSize", Required = Newtonsoft.Json.Required.Default)]
        public Nullable<int> pageSize { get; set; }

        [Newtonsoft.Json.JsonProperty("pageCount", Required = Newtonsoft.Json.Required.Default)]
        public Nullable<int> pageCount { get; set; }

        /// <summary>
        /// total is a string while the paging fields are integers, so comparing it with them
        /// requires parsing it first.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("total", Required = Newtonsoft.Json.Required.Default)]
        public string total { get; set; }
    }

    /// <summary>
    /// The current handicap is kept as a string, next to the record it comes from and the list of
    /// earlier records.
    /// </summary>
    public class Hcp
    {
        [Newtonsoft.Json.JsonProperty("currentHcp", Required = Newtonsoft.Json.Required.Default)]
        public string currentHcp { get; set; }
 
        [Newtonsoft.Json.JsonProperty("currentRecord", Required = Newtonsoft.Json.Required.Default)]
        public HcpRecord currentRecord { get; set; }
 
        [Newtonsoft.Json.JsonProperty("history", Required = Newtonsoft.Json.Required.Default)]
        public System.Collections.Generic.List<HcpRecord> history { get; set; }
    }

    /// <summary>
    /// avgBasedOn and adjustmentBasedOn hold further HcpRecord objects, each of which can hold
    /// more, so deserializing a deep history builds the whole tree in memory.
    /// </summary>
    public class HcpRecord
    {
        [Newtonsoft.Json.JsonProperty("scorecard", Required = Newtonsoft.Json.Required.Default)]
        public Scorecard scorecard { get; set; }
 
        [Newtonsoft.Json.JsonProperty("avgBasedOn", Required = Newtonsoft.Json.Required.Default)]
        public System.Collections.Generic.List<HcpRecord> avgBasedOn { get; set; }
 
        [Newtonsoft.Json.JsonProperty("adjustmentBasedOn", Required = Newtonsoft.Json.Required.Default)]
        public System.Collections.Generic.List<HcpRecord> adjustmentBasedOn { get; set; }
 
        [Newtonsoft.Json.JsonProperty("facility", Required = Newtonsoft.Json.Required.Default)]
        public Facility facility { get; set; }
 
        [Newtonsoft.Json.JsonProperty("createdAt", Required = Newtonsoft.Json.Required.Default)]
        public string createdAt { get; set; }
 
        [Newtonsoft.Json.JsonProperty("dbId", Required = Newtonsoft.Json.Required.Default)]
        public string dbId { get; set; }
 
        [Newtonsoft.Json.JsonProperty("version", Required = Newtonsoft.Json.Required.Default)]
        public string version { get; set; }
 
        [Newtonsoft.Json.JsonProperty("teeInfo", Required = Newtonsoft.Json.Required.Default)]
        public TeeInfoWithoutHoles teeInfo { get; set; }
 
        [Newtonsoft.Json.JsonProperty("player", Required = Newtonsoft.Json.Required.Default)]
        public PlayerInfo player { get; set; }
 
        [Newtonsoft.Json.JsonProperty("courseHcp", Required = Newtonsoft.Json.Required.Default)]
        public float courseHcp { get; set; }
 
        /// <summary>
        /// hcpOld is nullable, so a record without an earlier value holds null, whereas hcpNew is a
        /// plain float that reads 0 when absent.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("hcpOld", Required = Newtonsoft.Json.Required.Default)]
        public Nullable<float> hcpOld { get; set; }
 
        [Newtonsoft.Json.JsonProperty("hcpNew", Required = Newtonsoft.Json.Required.Default)]
        public float hcpNew { get; set; }
 
        [Newtonsoft.Json.JsonProperty("adjustedGrossScore", Required = Newtonsoft.Json.Required.Default)]
        public float adjustedGrossScore { get; set; }
 
        [Newtonsoft.Json.JsonProperty("scoreDifferentialBeforeAdjustment", Required = Newtonsoft.Json.Required.Default)]
        public float scoreDifferentialBeforeAdjustment { get; set; }
 
        /// <summary>
        /// Both differentials are stored as sent; this class does not recompute scoreDifferential
        /// from scoreDifferentialBeforeAdjustment, adjustment or exceptionalScoreAdjustment, so an
        /// edit to one leaves the others as they were.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("scoreDifferential", Required = Newtonsoft.Json.Required.Default)]
        public float scoreDifferential { get; set; }
 
        [Newtonsoft.Json.JsonProperty("exceptionalScore", Required = Newtonsoft.Json.Required.Default)]
        public HcpExceptionalScore exceptionalScore { get; set; }
 
        [Newtonsoft.Json.JsonProperty("exceptionalScoreAdjustment", Required = Newtonsoft.Json.Required.Default)]
        public float exceptionalScoreAdjustment { get; set; }
 
        [Newtonsoft.Json.JsonProperty("adjustment", Required = Newtonsoft.Json.Required.Default)]
        public float adjustment { get; set; }
 
        [Newtonsoft.Json.JsonProperty("avgType", Required = Newtonsoft.Json.Required.Default)]
        public HcpAvgType avgType { get; set; }
 
        [Newtonsoft.Json.JsonProperty("hcpCap", Required = Newtonsoft.Json.Required.Default)]
        public HcpCap hcpCap { get; set; }
 
        /// <summary>
        /// lowHandicapIndex is nullable and its date is a string, so either can be absent on its
        /// own.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("lowHandicapIndex", Required = Newtonsoft.Json.Required.Default)]
        public Nullable<float> lowHandicapIndex { get; set; }
 
        [Newtonsoft.Json.JsonProperty("lowHandicapIndexDate", Required = Newtonsoft.Json.Required.Default)]
        public string lowHandicapIndexDate { get; set; }
 
        /// <summary>
        /// Both counts are stored values, not derived from the lengths of history, avgBasedOn or
        /// adjustmentBasedOn.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("totalNumberOfRecords", Required = Newtonsoft.Json.Required.Default)]
        public int totalNumberOfRecords { get; set; }
 
        [Newtonsoft.Json.JsonProperty("numberOfRecords", Required = Newtonsoft.Json.Required.Default)]
        public int numberOfRecords { get; set; }
 
        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.Default)]
        public string id { get; set; }
    }

    /// <summary>
    /// A named height value; height reads 0 when the key is absent.
    /// </summary>
    public class HeightPoint
    {
        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.Default)]
        public string id { get; set; }
 
        [Newtonsoft.Json.JsonProperty("name", Required = Newtonsoft.Json.Required.Default)]
        public string name { get; set; }
 
        [Newtonsoft.Json.JsonProperty("height", Required = Newtonsoft.Json.Required.Default)]
        public float height { get; set; }
    }

    /// <summary>
    /// vertices is a list of float lists with no enforced vertex count or inner length, so a
    /// malformed polygon deserializes without error.
    /// </summary>
    public class HitArea
    {
        [Newtonsoft.Json.JsonProperty("vertices", Required = Newtonsoft.Json.Required.Default)]
        public System.Collections.Generic.List<System.Collections.Generic.List<float>> vertices { get; set; }
 
        [Newtonsoft.Json.JsonProperty("name", Required = Newtonsoft.Json.Required.Default)]
        public string name { get; set; }
 
        [Newtonsoft.Json.JsonProperty("tags", Required = Newtonsoft.Json.Required.Default)]
        public System.Collections.Generic.List<KeyValuePairOfStringAndString> tags { get; set; }
 
        [Newtonsoft.Json.JsonProperty("image", Required = Newtonsoft.Json.Required.Default)]
        public DrivingRangeMetadataImage image { get; set; }
 
        [Newtonsoft.Json.JsonProperty("camera", Required = Newtonsoft.Json.Required.Default)]
        public Camera camera { get; set; }
 
        [Newtonsoft.Json.JsonProperty("type", Required = Newtonsoft.Json.Required.Default)]
        public string type { get; set; }
    }

    /// <summary>
    /// One hole with its tees, physical tees, pins, aim points, cameras and media, each in its own
    /// property.
    /// </summary>
    public class Hole
    {
        /// <summary>
        /// A non-nullable int that reads 0 when absent; nothing here checks that numbers are unique
        /// or match the hole's position in Course.holes.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("holeNumber", Required = Newtonsoft.Json.Required.Default)]
        public int holeNumber { get; set; }
 
        [Newtonsoft.Json.JsonProperty("name", Required = Newtonsoft.Json.Required.Default)]
        public string name { get; set; }
 
        [Newtonsoft.Json.JsonProperty("description", Required = Newtonsoft.Json.Required.Default)]
        public string description { get; set; }
 
        [Newtonsoft.Json.JsonProperty("tees", Required = Newtonsoft.Json.Required.Default)]
        public System.Collections.Generic.List<HoleTee> tees { get; set; }
 
        [Newtonsoft.Json.JsonProperty("physicalTees", Required = Newtonsoft.Json.Required.Default)]
        public System.Collections.Generic.List<PhysicalTee> physicalTees { get; set; }
 
        [Newtonsoft.Json.JsonProperty("pins", Required = Newtonsoft.Json.Required.Default)]
        public System.Collections.Generic.List<HolePin> pins { get; set; }
 
        /// <summary>
        /// aimPoints and cameras both use TaggedPosition, so only the list an entry sits in tells
        /// them apart.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("aimPoints", Required = Newtonsoft.Json.Required.Default)]
        public System.Collections.Generic.List<TaggedPosition> aimPoints { get; set; }
 
        [Newtonsoft.Json.JsonProperty("cameras", Required = Newtonsoft.Json.Required.Default)]
        public System.Collections.Generic.List<TaggedPosition> cameras { get; set; }
 
        [Newtonsoft.Json.JsonProperty("media", Required = Newtonsoft.Json.Required.Default)]
        public Media media { get; set; }
    }
}
