/*
 * Holds plain data classes that Newtonsoft.Json fills from response JSON about holes, images,
 * invitations, leaderboards, locations, profiles and range activities. None of them contains
 * logic. Every property carries a JsonProperty name, so the JSON key decides the binding even
 * where the C# name differs, as in ActivityEvent. Query is the root: its me member leads to Me,
 * which nests a profile, scorecards and an activities segment whose items are PlayerActivity
 * objects, such as the two range activity classes at the end. Nullable value types mark values the
 * server may omit or send as null, while non-nullable ones fall back to 0 or false when the key is
 * absent.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SyvaTro.Api.Range.Gql
{
    /// <summary>
    /// Places one pin in two ways: a local PositionSimple with x, y and z, and a geographic LatLon.
    /// Both are reference types, so either stays null when its key is missing from the JSON.
    /// </summary>
    public class HolePin
    {
        [JsonProperty("id")]
        public string id { get; set; }

        [JsonProperty("region")]
        public string region { get; set; }

        [JsonProperty("difficulty")]
        public string difficulty { get; set; }

        [JsonProperty("position")]
        public PositionSimple position { get; set; }

        [JsonProperty("worldLocation")]
        public LatLon worldLocation { get; set; }
    }

    /// <summary>
    /// Wraps a single Holes value under the JSON key "name". The member's declared type, not a
    /// string, receives whatever that key holds.
    /// </summary>
    public class HoleSettings
    {
        [JsonProperty("name")]
        public Holes name { get; set; }
    }

    /// <summary>
    /// strokeIndex, par and distance are non-nullable, so a missing key yields 0. A JSON null for
    /// any of them makes Newtonsoft raise a serialization error rather than store an empty value.
    /// </summary>
    public class HoleTee
    {
        [JsonProperty("groupId")]
        public string groupId { get; set; }

        [JsonProperty("strokeIndex")]
        public int strokeIndex { get; set; }

        [JsonProperty("par")]
        public int par { get; set; }

        [JsonProperty("distance")]
        public float distance { get; set; }

        /// <summary>
        /// Holds a tag id as text only. No PhysicalTee object is resolved here, so any match
        /// against PhysicalTee.tagId has to be done by code that holds both objects.
        /// </summary>
        [JsonProperty("physicalTeeTagId")]
        public string physicalTeeTagId { get; set; }
    }

    /// <summary>
    /// scaleFactor and rotateAngle are nullable, so null means the value was not sent and can be
    /// told apart from an explicit 0. position has no such marker, because ImagePosition's x and y
    /// default to 0.
    /// </summary>
    public class Image
    {
        [JsonProperty("uri")]
        public string uri { get; set; }

        [JsonProperty("scaleFactor")]
        public float? scaleFactor { get; set; }

        [JsonProperty("rotateAngle")]
        public float? rotateAngle { get; set; }

        [JsonProperty("position")]
        public ImagePosition position { get; set; }
    }

    public class ImagePosition
    {
        [JsonProperty("x")]
        public float x { get; set; }

        [JsonProperty("y")]
        public float y { get; set; }
    }

    /// <summary>
    /// Carries several URI fields side by side, each bound to its own key. Any of them can be null
    /// while the others are set, and nothing here checks sha256 against the content those URIs
    /// point to.
    /// </summary>
    public class ImageResource
    {
        [JsonProperty("cdnUri")]
        public string cdnUri { get; set; }

        [JsonProperty("metaUri")]
        public string metaUri { get; set; }

        [JsonProperty("metaCdnUri")]
        public string metaCdnUri { get; set; }

        [JsonProperty("width")]
        public int width { get; set; }

        [JsonProperty("height")]
        public int height { get; set; }

        [JsonProperty("size")]
        public float size { get; set; }

        [JsonProperty("sha256")]
        public string sha256 { get; set; }

        [JsonProperty("kind")]
        public string kind { get; set; }

        [JsonProperty("uri")]
        public string uri { get; set; }
    }

    /// <summary>
    /// createdAt is typed as a string, so this class enforces no date format. Sorting or comparing
    /// invitations by time needs explicit parsing first.
    /// </summary>
    public class Invitation
    {
        [JsonProperty("person")]
        public Person person { get; set; }

        [JsonProperty("invitationEmail")]
        public string invitationEmail { get; set; }

        [JsonProperty("createdAt")]
        public string createdAt { get; set; }

        [JsonProperty("dbId")]
        public string dbId { get; set; }
    }

    /// <summary>
    /// Each status list and the "all" list arrive as separate JSON arrays. Nothing here derives
    /// "all" from the others or checks that they agree. A list the response leaves out stays null
    /// rather than empty.
    /// </summary>
    public class Invitations
    {
        [JsonProperty("pending")]
        public List<Invitation> pending { get; set; }

        [JsonProperty("declined")]
        public List<Invitation> declined { get; set; }

        [JsonProperty("withdrawn")]
        public List<Invitation> withdrawn { get; set; }

        [JsonProperty("accepted")]
        public List<Invitation> accepted { get; set; }

        [JsonProperty("all")]
        public List<Invitation> all { get; set; }

        [JsonProperty("id")]
        public string id { get; set; }

        [JsonProperty("kind")]
        public EventKind kind { get; set; }
    }

    /// <summary>
    /// value is a list of floats rather than one number, so a single key can carry several
    /// readings. For example, key "a" with [1.5, 2.0] holds two values for "a". Pairs arrive as a
    /// JSON array of objects, so a repeated key stays as separate entries in array order instead of
    /// being merged as a dictionary would.
    /// </summary>
    public class KeyValuePairOfStringAndDouble__
    {
        [JsonProperty("key")]
        public string key { get; set; }

        [JsonProperty("value")]
        public List<float> value { get; set; }
    }

    /// <summary>
    /// Pairs a string key with one LeaderboardRoundScore object. Like the other pair classes, a
    /// list of these keeps duplicate keys as separate entries.
    /// </summary>
    public class KeyValuePairOfStringAndLeaderboardRoundScore
    {
        [JsonProperty("key")]
        public string key { get; set; }

        [JsonProperty("value")]
        public LeaderboardRoundScore value { get; set; }
    }

    public class KeyValuePairOfStringAndString
    {
        [JsonProperty("key")]
        public string key { get; set; }

        [JsonProperty("value")]
        public string value { get; set; }
    }

    /// <summary>
    /// latitude and longitude default to 0 when absent, which is itself a valid coordinate, so a
    /// missing location cannot be told apart from one at 0,0 by these fields alone. altitude is
    /// nullable and stays null when not provided.
    /// </summary>
    public class LatLon
    {
        [JsonProperty("latitude")]
        public float latitude { get; set; }

        [JsonProperty("longitude")]
        public float longitude { get; set; }

        [JsonProperty("altitude")]
        public float? altitude { get; set; }

        [JsonProperty("utm")]
        public UTM utm { get; set; }

        [JsonProperty("googleMapUrl")]
        public string googleMapUrl { get; set; }
    }

    /// <summary>
    /// scores is a list of ints bound directly from the JSON array. It is null, not empty, when the
    /// key is absent.
    /// </summary>
    public class LeaderboardParameters
    {
        [JsonProperty("algorithm")]
        public string algorithm { get; set; }

        [JsonProperty("scores")]
        public List<int> scores { get; set; }
    }

    /// <summary>
    /// isAnonymous, isGuestPlayer and isBayHost are non-nullable, so an absent key reads as false.
    /// colorArgb and colorHex are independent fields, and this class does not convert one into the
    /// other.
    /// </summary>
    public class LeaderboardPlayer
    {
        [JsonProperty("id")]
        public string id { get; set; }

        [JsonProperty("sessionId")]
        public string sessionId { get; set; }

        [JsonProperty("nickname")]
        public string nickname { get; set; }

        [JsonProperty("isAnonymous")]
        public bool isAnonymous { get; set; }

        [JsonProperty("isGuestPlayer")]
        public bool isGuestPlayer { get; set; }

        [JsonProperty("isBayHost")]
        public bool isBayHost { get; set; }

        [JsonProperty("bayId")]
        public string bayId { get; set; }

        [JsonProperty("colorArgb")]
        public int? colorArgb { get; set; }

        [JsonProperty("colorHex")]
        public string colorHex { get; set; }
    }

    /// <summary>
    /// scores keys each LeaderboardRoundScore by a string, using a list of pairs rather than a
    /// dictionary, so callers find a round's score by scanning for its key.
    /// </summary>
    public class LeaderboardPlayerInfo
    {
        [JsonProperty("id")]
        public string id { get; set; }

        [JsonProperty("nickname")]
        public string nickname { get; set; }

        [JsonProperty("email")]
        public string email { get; set; }

        [JsonProperty("hcp")]
        public float? hcp { get; set; }

        [JsonProperty("gender")]
        public string gender { get; set; }

        [JsonProperty("status")]
        public InvitationStatus status { get; set; }

        [JsonProperty("scores")]
        public List<KeyValuePairOfStringAndLeaderboardRoundScore> scores { get; set; }
    }

    public class LeaderboardRoundInfo
    {
        [JsonProperty("id")]
        public string id { get; set; }

        [JsonProperty("roundNumber")]
        public int roundNumber { get; set; }

        [JsonProperty("startDate")]
        public string startDate { get; set; }

        [JsonProperty("endDate")]
        public string endDate { get; set; }
    }

    /// <summary>
    /// Nearly every member is nullable, so a row can carry only the fields its scoring mode uses. A
    /// null means no value was sent, not zero. pos and filterPos each come with a separate label
    /// string, and the class does not keep a number and its label in step.
    /// </summary>
    public class LeaderboardRoundScore
    {
        [JsonProperty("pos")]
        public int? pos { get; set; }

        [JsonProperty("posLabel")]
        public string posLabel { get; set; }

        [JsonProperty("filterPos")]
        public int? filterPos { get; set; }

        [JsonProperty("filterPosLabel")]
        public string filterPosLabel { get; set; }

        [JsonProperty("score")]
        public float? score { get; set; }

        [JsonProperty("roundScore")]
        public float? roundScore { get; set; }

        [JsonProperty("distance")]
        public float? distance { get; set; }

        [JsonProperty("distanceToPin")]
        public float? distanceToPin { get; set; }

        [JsonProperty("distanceToPinWithPenalty")]
        public float? distanceToPinWithPenalty { get; set; }

        [JsonProperty("penalty")]
        public float? penalty { get; set; }

        [JsonProperty("shotNumber")]
        public int? shotNumber { get; set; }

        [JsonProperty("lie")]
        public string lie { get; set; }

        [JsonProperty("scorecardId")]
        public string scorecardId { get; set; }

        /// <summary>
        /// state is the only score member declared without a nullable marker.
        /// </summary>
        [JsonProperty("state")]
        public TournamentRoundState state { get; set; }

        [JsonProperty("toPar")]
        public int? toPar { get; set; }

        [JsonProperty("thru")]
        public int? thru { get; set; }
    }

    public class LeaderboardTournamentInfo
    {
        [JsonProperty("id")]
        public string id { get; set; }

        [JsonProperty("name")]
        public string name { get; set; }

        [JsonProperty("startDate")]
        public string startDate { get; set; }

        [JsonProperty("gameType")]
        public string gameType { get; set; }

        [JsonProperty("scoreOptions")]
        public string scoreOptions { get; set; }
    }

    /// <summary>
    /// Implements Node, so an instance can be assigned to Query.node. isDefault is nullable and
    /// stays null when the response leaves it out.
    /// </summary>
    public class Location : LocationInterfaceType, Node
    {
        [JsonProperty("id")]
        public string id { get; set; }

        [JsonProperty("name")]
        public string name { get; set; }

        [JsonProperty("description")]
        public string description { get; set; }

        [JsonProperty("email")]
        public string email { get; set; }

        [JsonProperty("address")]
        public Address address { get; set; }

        [JsonProperty("phoneNumber")]
        public string phoneNumber { get; set; }

        [JsonProperty("shopPhoneNumber")]
        public string shopPhoneNumber { get; set; }

        [JsonProperty("logoUrl")]
        public string logoUrl { get; set; }

        [JsonProperty("worldLocation")]
        public LatLon worldLocation { get; set; }

        [JsonProperty("isDefault")]
        public bool? isDefault { get; set; }

        [JsonProperty("facility")]
        public Facility facility { get; set; }

        [JsonProperty("createdAt")]
        public string createdAt { get; set; }

        [JsonProperty("dbId")]
        public string dbId { get; set; }
    }

    /// <summary>
    /// Each member is a separate nested object or list that is null unless the response included
    /// its key. Callers that requested only some fields should check for null before walking into
    /// profile, equipment, hcp, scorecards or activities.
    /// </summary>
    public class Me
    {
        [JsonProperty("profile")]
        public ProfileType profile { get; set; }

        [JsonProperty("equipment")]
        public AllEquipment equipment { get; set; }

        [JsonProperty("hcp")]
        public Hcp hcp { get; set; }

        [JsonProperty("scorecards")]
        public List<Scorecard> scorecards { get; set; }

        [JsonProperty("activities")]
        public PlayerActivityCollectionSegment activities { get; set; }
    }

    /// <summary>
    /// Keeps images and videos in two lists of different resource types. Either list is null when
    /// its key is missing.
    /// </summary>
    public class Media
    {
        [JsonProperty("images")]
        public List<ImageResource> images { get; set; }

        [JsonProperty("videos")]
        public List<VideoResource> videos { get; set; }
    }

    /// <summary>
    /// size is a float while width and height are ints, so only size is stored with a fractional
    /// part.
    /// </summary>
    public class MediaResource
    {
        [JsonProperty("url")]
        public string url { get; set; }

        [JsonProperty("metaDataUrl")]
        public string metaDataUrl { get; set; }

        [JsonProperty("width")]
        public int width { get; set; }

        [JsonProperty("height")]
        public int height { get; set; }

        [JsonProperty("size")]
        public float size { get; set; }

        [JsonProperty("sha256")]
        public string sha256 { get; set; }

        [JsonProperty("kind")]
        public string kind { get; set; }
    }

    /// <summary>
    /// gender is nullable, so an absent or null key leaves it null instead of forcing the type's
    /// default. claims is null unless the key is present.
    /// </summary>
    public class Person
    {
        [JsonProperty("nickname")]
        public string nickname { get; set; }

        [JsonProperty("fullName")]
        public string fullName { get; set; }

        [JsonProperty("firstName")]
        public string firstName { get; set; }

        [JsonProperty("lastName")]
        public string lastName { get; set; }

        [JsonProperty("gender")]
        public Gender? gender { get; set; }

        [JsonProperty("email")]
        public string email { get; set; }

        [JsonProperty("nationality")]
        public string nationality { get; set; }

        [JsonProperty("picture")]
        public string picture { get; set; }

        [JsonProperty("claims")]
        public List<SimpleClaim> claims { get; set; }
    }

    public class PhysicalTee
    {
        [JsonProperty("position")]
        public PositionSimple position { get; set; }

        [JsonProperty("worldLocation")]
        public LatLon worldLocation { get; set; }

        [JsonProperty("tagId")]
        public string tagId { get; set; }

        [JsonProperty("distance")]
        public float distance { get; set; }
    }

    public class PixelPosition
    {
        [JsonProperty("x")]
        public int x { get; set; }

        [JsonProperty("y")]
        public int y { get; set; }

        [JsonProperty("xPct")]
        public float xPct { get; set; }

        [JsonProperty("yPct")]
        public float yPct { get; set; }
    }

    /// <summary>
    /// totalCount is a separate integer from the server and is not computed from items.Count, so
    /// the two can differ. pageInfo carries the segment's paging data.
    /// </summary>
    public class PlayerActivityCollectionSegment
    {
        [JsonProperty("items")]
        public List<PlayerActivity> items { get; set; }

        [JsonProperty("pageInfo")]
        public CollectionSegmentInfo pageInfo { get; set; }

        [JsonProperty("totalCount")]
        public int totalCount { get; set; }
    }

    /// <summary>
    /// Every flag here is a nullable bool, so "not sent" stays distinct from false. This differs
    /// from LeaderboardPlayer, whose flags default to false.
    /// </summary>
    public class PlayerInfo
    {
        [JsonProperty("hcp")]
        public float? hcp { get; set; }

        [JsonProperty("courseHcp")]
        public float? courseHcp { get; set; }

        [JsonProperty("tee")]
        public string tee { get; set; }

        [JsonProperty("gender")]
        public string gender { get; set; }

        [JsonProperty("isGuest")]
        public bool? isGuest { get; set; }

        [JsonProperty("isGhost")]
        public bool? isGhost { get; set; }

        [JsonProperty("isTournamentScore")]
        public bool? isTournamentScore { get; set; }

        [JsonProperty("id")]
        public string id { get; set; }

        [JsonProperty("name")]
        public string name { get; set; }
    }

    /// <summary>
    /// Extends the x, y, z values of PositionSimple with a geographic location and pixel-space
    /// transformation data. imageTransformationKinds is a list of plain strings.
    /// </summary>
    public class Position
    {
        [JsonProperty("x")]
        public float x { get; set; }

        [JsonProperty("y")]
        public float y { get; set; }

        [JsonProperty("z")]
        public float z { get; set; }

        [JsonProperty("worldLocation")]
        public LatLon worldLocation { get; set; }

        [JsonProperty("imageTransformationKinds")]
        public List<string> imageTransformationKinds { get; set; }

        [JsonProperty("imageTransformation")]
        public PixelPosition imageTransformation { get; set; }
    }

    public class PositionSimple
    {
        [JsonProperty("x")]
        public float x { get; set; }

        [JsonProperty("y")]
        public float y { get; set; }

        [JsonProperty("z")]
        public float z { get; set; }
    }

    public class ProfileType
    {
        [JsonProperty("dbId")]
        public string dbId { get; set; }

        [JsonProperty("email")]
        public string email { get; set; }

        [JsonProperty("fullName")]
        public string fullName { get; set; }

        /// <summary>
        /// The Obsolete attribute only makes the compiler warn where nickName is used in code.
        /// Newtonsoft still fills it from the "nickName" key, so it can hold data alongside
        /// playerName.
        /// </summary>
        [JsonProperty("nickName")]
        [Obsolete("Use playerName instead")]
        public string nickName { get; set; }

        [JsonProperty("playerName")]
        public string playerName { get; set; }

        [JsonProperty("firstName")]
        public string firstName { get; set; }

        [JsonProperty("lastName")]
        public string lastName { get; set; }

        [JsonProperty("gender")]
        public Gender? gender { get; set; }
    }

    /// <summary>
    /// All flags are non-nullable bools, so a settings object missing a key reads that option as
    /// false. gimmieDistance reads as 0 when absent.
    /// </summary>
    public class PuttingSettings
    {
        [JsonProperty("autoGimmie")]
        public bool autoGimmie { get; set; }

        [JsonProperty("gimmieDistance")]
        public float gimmieDistance { get; set; }

        [JsonProperty("isAuto")]
        public bool isAuto { get; set; }

        [JsonProperty("isAutoHandicap")]
        public bool isAutoHandicap { get; set; }

        [JsonProperty("isManual")]
        public bool isManual { get; set; }

        [JsonProperty("isManualInput")]
        public bool isManualInput { get; set; }

        [JsonProperty("isAimed")]
        public bool isAimed { get; set; }

        [JsonProperty("fixedPutt")]
        public bool fixedPutt { get; set; }

        [JsonProperty("twoPutt")]
        public bool twoPutt { get; set; }
    }

    /// <summary>
    /// node is declared as the Node interface, so any class here that implements Node can be
    /// assigned to it: Location, RangeBay, RangeGameActivity and RangeFindMyDistanceActivity.
    /// </summary>
    public class Query
    {
        [JsonProperty("node")]
        public Node node { get; set; }

        [JsonProperty("me")]
        public Me me { get; set; }

        [JsonProperty("courses")]
        public List<Course> courses { get; set; }
    }

    /// <summary>
    /// kind is nullable, so a bay without a kind value keeps null instead of the enum type's first
    /// member.
    /// </summary>
    public class RangeBay : Bay, Node
    {
        [JsonProperty("id")]
        public string id { get; set; }

        [JsonProperty("kind")]
        public BayKind? kind { get; set; }

        [JsonProperty("name")]
        public string name { get; set; }

        [JsonProperty("description")]
        public string description { get; set; }

        [JsonProperty("facility")]
        public Facility facility { get; set; }
    }

    /// <summary>
    /// JsonSubtypes reads each JSON object's "kind" property to choose the concrete class. All
    /// three listed kind values map to RangeGameActivity itself, so a game object with any of them
    /// deserializes as this same class.
    /// </summary>
    [JsonConverter(typeof(JsonSubTypes.JsonSubtypes), "kind")]
    [JsonSubTypes.JsonSubtypes.KnownSubType(typeof(Gql.RangeGameActivity), "RANGE_BULLS_EYE")]
    [JsonSubTypes.JsonSubtypes.KnownSubType(typeof(Gql.RangeGameActivity), "RANGE_HIT_IT")]
    [JsonSubTypes.JsonSubtypes.KnownSubType(typeof(Gql.RangeGameActivity), "RANGE_CAPTURE_THE_FLAG")]
    public class RangeGameActivity : RangeGameActivityInterface, PlayerActivity, Node, RangeActivityInterface
    {
        /// <summary>
        /// Each ActivityEvent keeps its payload untyped, so the events in this list can have
        /// different shapes.
        /// </summary>
        [JsonProperty("activityEvents")]
        public List<ActivityEvent> activityEvents { get; set; }

        [JsonProperty("didEndInTie")]
        public bool? didEndInTie { get; set; }

        [JsonProperty("youWon")]
        public bool? youWon { get; set; }

        /// <summary>
        /// youPlaced is a string, while youWon and didEndInTie are nullable bools. A null flag
        /// means the value was not sent, and the class does not derive one flag from another.
        /// </summary>
        [JsonProperty("youPlaced")]
        public string youPlaced { get; set; }

        [JsonProperty("oldPlayerId")]
        public string oldPlayerId { get; set; }

        [JsonProperty("leaderboard")]
        public List<RangeLeaderboardRecord> leaderboard { get; set; }

        [JsonProperty("strokes")]
        public List<RangeStroke> strokes { get; set; }

        [JsonProperty("siteAssetInfo")]
        public List<SiteAssetInfo> siteAssetInfo { get; set; }

        [JsonProperty("siteMetadata")]
        public DrivingRangesMetadata siteMetadata { get; set; }

        [JsonProperty("id")]
        public string id { get; set; }

        /// <summary>
        /// time is typed as DateTimeOffset, so Newtonsoft must convert the JSON value to a date. A
        /// missing key leaves default(DateTimeOffset).
        /// </summary>
        [JsonProperty("time")]
        public DateTimeOffset time { get; set; }

        /// <summary>
        /// This member binds the same "kind" key that the converter above reads to pick the class.
        /// </summary>
        [JsonProperty("kind")]
        public ActivityKind kind { get; set; }
    }

    /// <summary>
    /// Payload stays an untyped JObject whose shape depends on Type, so callers read its fields by
    /// name. The PascalCase C# names still bind to the lowercase JSON keys "type" and "payload"
    /// through JsonProperty.
    /// </summary>
    public class ActivityEvent
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("payload")]
        public JObject Payload { get; set; }
    }

    /// <summary>
    /// Unlike RangeGameActivity, this class has no JsonConverter attribute, so its kind value does
    /// not choose a class through JsonSubtypes here.
    /// </summary>
    public class RangeFindMyDistanceActivity : PlayerActivity, Node, RangeActivityInterface
    {
        /// <summary>
        /// numberOfStrokes is a nullable number sent by the server. It is not computed from
        /// strokes.Count, so the two can disagree.
        /// </summary>
        [JsonProperty("numberOfStrokes")]
        public int? numberOfStrokes { get; set; }

        [JsonProperty("clubs")]
        public List<string> clubs { get; set; }

        /// <summary>
        /// Each entry pairs a key with a float list, as in KeyValuePairOfStringAndDouble__. Nothing
        /// here checks that these keys match the entries in clubs.
        /// </summary>
        [JsonProperty("strokesDistancesPerClub")]
        public List<KeyValuePairOfStringAndDouble__> strokesDistancesPerClub { get; set; }

        [JsonProperty("strokes")]
        public List<RangeStroke> strokes { get; set; }

        [JsonProperty("siteAssetInfo")]
        public List<SiteAssetInfo> siteAssetInfo { get; set; }

        [JsonProperty("siteMetadata")]
        public DrivingRangesMetadata siteMetadata { get; set; }

        [JsonProperty("id")]
        public string id { get; set; }

        [JsonProperty("time")]
        public DateTimeOffset time { get; set; }

        [JsonProperty("kind")]
        public ActivityKind kind { get; set; }
    }
}
