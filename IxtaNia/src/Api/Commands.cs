using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.Numerics;
using Newtonsoft.Json.Serialization;

namespace IxtaNia.Api
{
    public static class Commands
    {
        /// <summary>
        /// This is a static readonly field, not a const, so assemblies compiled against this
        /// library read the value at run time rather than baking it in.
        /// </summary>
        public static readonly Version ApiVersion = new Version("2.14.107");

        /// <summary>
        /// The settings apply to every command sent through SerializeObject.
        /// NullValueHandling.Ignore drops null object properties, so a receiver must treat a
        /// missing key as null. Json.NET does not apply this to array items, so a null inside a
        /// Parameters array is still written as null and positions do not shift. The camel-case
        /// resolver renames members on output, so a payload property ConnectionState appears as
        /// "connectionState".
        /// </summary>
        public static readonly JsonSerializerSettings SerializerSettings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            ContractResolver = new CamelCasePropertyNamesContractResolver()
        };

        /// <summary>
        /// Serializes a command or payload with the shared settings. Callers that use JsonConvert
        /// directly skip camel casing and null dropping, and the engine then sees different key
        /// names.
        /// </summary>
        public static string SerializeObject<T>(T value)
        {
            // Formatting.None writes the whole command on one line with no whitespace, so one
            // serialized command never contains a line break. The runtime type of value decides
            // which members are written, not T, so a Command passed as object serializes the same
            // way.
            return JsonConvert.SerializeObject(value, Formatting.None, SerializerSettings);
        }

        /// <sumary>
        /// Contains static functions for <see cref="Advertising" />.
        /// </sumary>
        public static class Advertising
        {
            /// <sumary>
            /// Sets the advertisement configuration.
            /// </sumary>
            /// <param name="ads">an array of advertisements</param>
            public static Command SetAds(params Advert[] ads)
            {
                Command cmd = new Command();
                cmd.Type = "Advertising";
                cmd.Method = "SetAds";
                // Parameters are positional: the receiver matches them by index, not by name.
                // Reordering, inserting or removing an element changes what every later argument
                // means.
                cmd.Parameters = new object[] { ads };
                return cmd;
            }

        }
        /// <sumary>
        /// Contains static functions for <see cref="BroadcastSuite" />.
        /// </sumary>
        public static class BroadcastSuite
        {
            /// <sumary>
            /// Adds an arrow markup to a scene.
            /// </sumary>
            /// <param name="guid">the arrow's unique identifier</param>
            /// <param name="positions">the list of points to render</param>
            /// <param name="startColor">the color of the start of the arrow</param>
            /// <param name="endColor">the color of the end of the arrow</param>
            /// <param name="lineWidth">the line width in meters</param>
            /// <param name="arrowWidth">the arrow width in meters</param>
            /// <param name="arrowHeadLength">the arrow head length in meters</param>
            /// <param name="terrainOffset">the offset above the terrain</param>
            public static Command AddArrow(string guid, Vector3[] positions, int startColor, int endColor, float lineWidth, float arrowWidth, float arrowHeadLength, float terrainOffset)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "AddArrow";
                // Colors travel as signed ints even where the docs call them unsigned RGBA. Opaque
                // blue written as 0x0000FFFF fits as 65535, but 0xFF0000FF must be cast unchecked
                // and is sent as -16776961. The receiver has to reinterpret the bits, not the
                // sign.
                cmd.Parameters = new object[] { guid, positions, startColor, endColor, lineWidth, arrowWidth, arrowHeadLength, terrainOffset };
                return cmd;
            }

            /// <sumary>
            /// Add support for AVPro Window capture display using the current video mode.
            /// </sumary>
            public static Command AddAVProOutput()
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "AddAVProOutput";
                // This overload and AddAVProOutput(int) send the same method name. The receiver
                // tells them apart only by the parameter count, zero versus one.
                cmd.Parameters = new object[] { };
                return cmd;
            }

            /// <sumary>
            /// Add support for AVPro Window capture display using a specific video mode.
            /// </sumary>
            /// <remarks>
            /// <para>
            /// Currently we support 1080i at 59.94Hz using the HD-SDI interface with the AJA Corvid Capture card.
            /// This version shows the controls for configuring the output.
            /// Use 2 for this mode.
            /// </para>
            /// <para>
            /// Editor Only.
            /// </para>
            /// </remarks>
            /// <param name="modeIndex">the specific mode index to use
            /// non-negative values indicate predefined Video File Formats; negative values indicate custom size
            /// or AVProVideo Interal DirectShow format.
            /// </param>
            public static Command AddAVProOutput(int modeIndex)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "AddAVProOutput";
                // Only the argument count separates this from the parameterless overload, so
                // adding an optional argument here would make the two calls hard to tell apart.
                cmd.Parameters = new object[] { modeIndex };
                return cmd;
            }

            /// <sumary>
            /// Add support for AVPro Window capture display using the current video mode.
            /// </sumary>
            public static Command AddAVProOutputWithNoUI()
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "AddAVProOutputWithNoUI";
                cmd.Parameters = new object[] { };
                return cmd;
            }

            /// <sumary>
            /// Add support for AVPro Window capture display using a specific video mode.
            /// </sumary>
            /// <remarks>
            /// <para>
            /// Currently we support 1080i at 59.94Hz using the HD-SDI interface with the AJA Corvid Capture card.
            /// This version hides the controls for configuring the output.
            /// Use 1 for this mode.
            /// </para>
            /// </remarks>
            /// <param name="modeIndex">the specific mode index to use</param>
            public static Command AddAVProOutputWithNoUI(int modeIndex)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "AddAVProOutputWithNoUI";
                cmd.Parameters = new object[] { modeIndex };
                return cmd;
            }

            /// <sumary>
            /// Add a tour flag to a scene.
            /// </sumary>
            /// <param name="guid">the graphic's unique identifier</param>
            public static Command AddFlag(string guid, Vector3 position, WindMode mode)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "AddFlag";
                // WindMode is serialized as its integer value, because no StringEnumConverter is
                // registered. Reordering or inserting enum members changes what the engine
                // receives.
                cmd.Parameters = new object[] { guid, position, mode };
                return cmd;
            }

            /// <sumary>
            /// Adds a line markup to a scene.
            /// </sumary>
            /// <param name="guid">the graphic's unique identifier</param>
            /// <param name="positions">the list of points to render</param>
            /// <param name="startColor">the color of the start of the line</param>
            /// <param name="endColor">the color of the end of the line</param>
            /// <param name="lineWidth">the line width in meters</param>
            /// <param name="terrainOffset">the offset above the terrain</param>
            public static Command AddLine(string guid, Vector3[] positions, int startColor, int endColor, float lineWidth, float terrainOffset)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "AddLine";
                cmd.Parameters = new object[] { guid, positions, startColor, endColor, lineWidth, terrainOffset };
                return cmd;
            }

            /// <sumary>
            /// Adds a live ball to a scene.
            /// </sumary>
            /// <param name="guid">the shot's unique identifier</param>
            /// <param name="position">the starting position before stage transformation</param>
            /// <param name="color">the rgba color as an unsigned integer</param>
            /// <param name="scale">the diameter in meters</param>
            public static Command AddLiveBall(string guid, Vector3 position, int color, float scale)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "AddLiveBall";
                cmd.Parameters = new object[] { guid, position, color, scale };
                return cmd;
            }

            /// <sumary>
            /// Adds live balls to a scene.
            /// </sumary>
            /// <param name="guids">an array of shot unique identifier</param>
            /// <param name="positions">an array of starting position before stage transformation</param>
            /// <param name="colors">an array of rgba colors as an unsigned integers</param>
            /// <param name="scales">an array of scales in meters</param>
            public static Command AddLiveBalls(string[] guids, Vector3[] positions, int[] colors, float[] scales)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "AddLiveBalls";
                // The four arrays go out separately, so the engine can only pair the guid,
                // position, color and scale for a ball by index. Keep all four in the same order
                // and length.
                cmd.Parameters = new object[] { guids, positions, colors, scales };
                return cmd;
            }

            /// <sumary>
            /// Adds an overlay graphic to a scene.
            /// </sumary>
            /// <param name="guid">the graphic's unique identifier</param>
            /// <param name="screenPosition">the screen anchor position</param>
            /// <param name="baseGraphic">the png image as a base64 string</param>
            public static Command AddOverlayGraphic(string guid, object screenPosition, string baseGraphic)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "AddOverlayGraphic";
                // screenPosition is typed object, so its JSON shape comes from whatever runtime
                // type is passed. Its null properties are dropped, and its member names are
                // camel-cased.
                cmd.Parameters = new object[] { guid, screenPosition, baseGraphic };
                return cmd;
            }

            /// <sumary>
            /// Adds a scene graphic to a scene.
            /// </sumary>
            /// <param name="guid">the graphic's unique identifier</param>
            /// <param name="position">the world space position in meters before stage transformation</param>
            /// <param name="baseGraphic">the png image as a base64 string</param>
            public static Command AddSceneGraphic(string guid, Vector3 position, string baseGraphic)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "AddSceneGraphic";
                cmd.Parameters = new object[] { guid, position, baseGraphic };
                return cmd;
            }

            /// <sumary>
            /// Adds a static ball to a scene.
            /// </sumary>
            /// <param name="guid">the shot's unique identifier</param>
            /// <param name="position">the starting position before stage transformation</param>
            /// <param name="color">the rgba color as an unsigned integer</param>
            /// <param name="scale">the diameter in meters</param>
            public static Command AddStaticBall(string guid, Vector3 position, int color, float scale)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "AddStaticBall";
                cmd.Parameters = new object[] { guid, position, color, scale };
                return cmd;
            }

            /// <sumary>
            /// Adds static balls to a scene.
            /// </sumary>
            /// <param name="guids">an array of shot unique identifier</param>
            /// <param name="positions">an array of starting position before stage transformation</param>
            /// <param name="colors">an array of rgba colors as an unsigned integers</param>
            /// <param name="scales">an array of scales in meters</param>
            public static Command AddStaticBalls(string[] guids, Vector3[] positions, int[] colors, float[] scales)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "AddStaticBalls";
                // The arrays are paired by index, as in AddLiveBalls.
                cmd.Parameters = new object[] { guids, positions, colors, scales };
                return cmd;
            }

            /// <sumary>
            /// Adds a target marker to a scene.
            /// </sumary>
            /// <param name="guid">the markup's unique identifier</param>
            /// <param name="position">the center position before stage transformation</param>
            /// <param name="color">the color as an rbga unsigned integer</param>
            /// <param name="size">the diameter in meters</param>
            public static Command AddTarget(string guid, Vector3 position, int color, float size)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "AddTarget";
                cmd.Parameters = new object[] { guid, position, color, size };
                return cmd;
            }

            /// <sumary>
            /// Adds target markers to a scene.
            /// </sumary>
            /// <param name="guids">an array of unique identifiers</param>
            /// <param name="positions">an array of center positions before stage transformation</param>
            /// <param name="colors">an array of colors as rbga unsigned integers</param>
            /// <param name="sizes">an array of diameters in meters</param>
            public static Command AddTargets(string[] guids, Vector3[] positions, int[] colors, float[] sizes)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "AddTargets";
                // The arrays are paired by index, as in AddLiveBalls.
                cmd.Parameters = new object[] { guids, positions, colors, sizes };
                return cmd;
            }

            /// <sumary>
            /// Adds a transparent line markup to a scene.
            /// </sumary>
            /// <param name="guid">the graphic's unique identifier</param>
            /// <param name="positions">the list of points to render</param>
            /// <param name="startColor">the color of the start of the line</param>
            /// <param name="endColor">the color of the end of the line</param>
            /// <param name="lineWidth">the line width in meters</param>
            /// <param name="alpha">the transparency from 0.0 to 1.0</param>
            /// <param name="terrainOffset">the offset above the terrain</param>
            public static Command AddTransparentLine(string guid, Vector3[] positions, int startColor, int endColor, float lineWidth, float alpha, float terrainOffset)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "AddTransparentLine";
                cmd.Parameters = new object[] { guid, positions, startColor, endColor, lineWidth, alpha, terrainOffset };
                return cmd;
            }

            /// <sumary>
            /// Add support for AVPro Window capture display using a specific video mode.
            /// </sumary>
            /// <remarks>
            /// <para>
            /// Currently we support 1080i at 59.94Hz using the HD-SDI interface with the AJA Corvid Capture card.
            /// This version hides the controls for configuring the output.
            /// Use 1 for this mode.
            /// </para>
            /// </remarks>
            /// <param name="modeIndex">the specific mode index to use</param>
            public static Command AVProChangeMode(int modeIndex)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "AVProChangeMode";
                cmd.Parameters = new object[] { modeIndex };
                return cmd;
            }

            /// <sumary>
            /// Creates a green grid around the pin a scene.
            /// </sumary>
            /// <param name="guid">the graphic's unique identifier</param>
            /// <param name="position">the starting position before stage transformation</param>
            /// <param name="forward">the starting forward direction before stage transformation</param>
            /// <param name="pinPosition">the pin position before stage transformation</param>
            /// <param name="type">the GridType: Height or HeightWithSpin</param>
            public static Command CreateGreenGrid(string guid, Vector3 position, Vector3 forward, Vector3 pinPosition, GridType type)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "CreateGreenGrid";
                cmd.Parameters = new object[] { guid, position, forward, pinPosition, type };
                return cmd;
            }

            /// <sumary>
            /// Drops finished live balls into the hole.
            /// </sumary>
            /// <param name="guid">the drop container's unique identifier</param>
            /// <param name="color">the rgba color as an unsigned integer</param>
            /// <param name="scale">the diameter in meters</param>
            /// <param name="duration">the drop duration in seconds</param>
            /// <param name="pinPosition">the position of the pin in meters before stage transformation</param>
            public static Command DropGreenBalls(string guid, int color, float scale, int duration, Vector3 pinPosition)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "DropGreenBalls";
                cmd.Parameters = new object[] { guid, color, scale, duration, pinPosition };
                return cmd;
            }

            /// <sumary>
            /// Starts a graphic scene fade in over time.
            /// </sumary>
            /// <param name="guid">a graphic's unique identifier</param>
            /// <param name="time">the time in seconds for the fade, 0 seconds is no fade</param>
            public static Command FadeIn(string guid, float time)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "FadeIn";
                // Both FadeIn overloads send two parameters. The receiver distinguishes them only
                // by whether element 0 is a JSON string or an array.
                cmd.Parameters = new object[] { guid, time };
                return cmd;
            }

            /// <sumary>
            /// Starts a graphic scene fade in over time.
            /// </sumary>
            /// <param name="guid">an array of graphic unique identifiers</param>
            /// <param name="time">the time in seconds for the fade, 0 seconds is no fade</param>
            public static Command FadeIn(string[] guids, float time)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "FadeIn";
                // Only the JSON shape of element 0 separates this from the single-guid overload:
                // an array here, a string there.
                cmd.Parameters = new object[] { guids, time };
                return cmd;
            }

            /// <sumary>
            /// Starts a graphic scene fade out over time.
            /// </sumary>
            /// <param name="guid">a graphic's unique identifier</param>
            /// <param name="time">the time in seconds for the fade, 0 seconds is no fade</param>
            public static Command FadeOut(string guid, float time)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "FadeOut";
                // The single-guid and array FadeOut overloads differ only by the JSON shape of
                // element 0.
                cmd.Parameters = new object[] { guid, time };
                return cmd;
            }

            /// <sumary>
            /// Starts a graphic scene fade out over time.
            /// </sumary>
            /// <param name="guid">an array of graphic unique identifiers</param>
            /// <param name="time">the time in seconds for the fade, 0 seconds is no fade</param>
            public static Command FadeOut(string[] guids, float time)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "FadeOut";
                cmd.Parameters = new object[] { guids, time };
                return cmd;
            }

            /// <sumary>
            /// Hides a scene's graphic.
            /// </sumary>
            /// <param name="guid">the graphic's unique identifier</param>
            public static Command Hide(string guid)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "Hide";
                // Hide(string) and Hide(string[]) differ only by whether element 0 is a string or
                // an array.
                cmd.Parameters = new object[] { guid };
                return cmd;
            }

            /// <sumary>
            /// Hides a scene's fixtures.
            /// </sumary>
            /// <param name="guids">an array of fixture unique identifiers</param>
            public static Command Hide(string[] guids)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "Hide";
                cmd.Parameters = new object[] { guids };
                return cmd;
            }

            /// <sumary>
            /// Hides an overlay graphic.
            /// </sumary>
            /// <param name="guid">a graphic's unique identifier</param>
            public static Command HideOverlayGraphic(string guid)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "HideOverlayGraphic";
                cmd.Parameters = new object[] { guid };
                return cmd;
            }

            /// <sumary>
            /// Hides a scene graphic.
            /// </sumary>
            /// <param name="guid">a graphic's unique identifier</param>
            public static Command HideSceneGraphic(string guid)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "HideSceneGraphic";
                cmd.Parameters = new object[] { guid };
                return cmd;
            }

            /// <sumary>
            /// Launches a shot on a stage.
            /// </sumary>
            /// <param name="id">a unique identifier for the shot</param>
            /// <param name="startingPosition">the starting position in stage meters before stage transformation</param>
            /// <param name="forward">the forward direction in stage meters before stage transformation</param>
            /// <param name="ballSpeed">the launch ball speed in meters per second</param>
            /// <param name="launchAngle">the vertical launch angle in degrees</param>
            /// <param name="launchDirection">the horizontal launch angle in degrees</param>
            /// <param name="spinRate">the spin rate in rpms</param>
            /// <param name="spinAxis">the spin axis in degrees</param>
            /// <param name="putt">a flag that indicates putting</param>
            /// <param name="color">the color of the ball as rgba unsigned integer</param>
            /// <param name="hole">the hole to play</param>
            /// <param name="stimp">the stimp setting to play on the green</param>
            /// <param name="fadeTime">the time to fade out the replay of the shot in addition to the existing time required to be done flying</param>
            /// <param name="completeFlight">whether or not to force the entire flight path calculation</param>
            /// <param name="useTube">whether or not to use the towel tube</param>
            public static Command LaunchShot(string id, Vector3 startingPosition, Vector3 forward, float ballSpeed, float launchAngle, float launchDirection, float spinRate, float spinAxis, bool putt, int color, int hole, int stimp, int fadeTime, bool completeFlight, bool useTube)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "LaunchShot";
                // This is the longest positional list in the file, with 15 values. Adjacent ints
                // (color, hole, stimp, fadeTime) and bools (putt, completeFlight, useTube) are
                // easy to swap without any compile error, so keep this order exactly as the engine
                // reads it.
                cmd.Parameters = new object[] { id, startingPosition, forward, ballSpeed, launchAngle, launchDirection, spinRate, spinAxis, putt, color, hole, stimp, fadeTime, completeFlight, useTube };
                return cmd;
            }

            /// <sumary>
            /// Move the camera to look at a hole's green.
            /// </sumary>
            /// <param name="hole">the hole to view</param>
            public static Command LookAtGreen(int hole)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "LookAtGreen";
                cmd.Parameters = new object[] { hole };
                return cmd;
            }

            /// <sumary>
            /// Move the camera to look at a hole's pin.
            /// </sumary>
            /// <param name="hole">the hole to view</param>
            public static Command LookAtHolePinLeft(int hole)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "LookAtHolePinLeft";
                cmd.Parameters = new object[] { hole };
                return cmd;
            }

            /// <sumary>
            /// Move the camera to look at a hole's tee.
            /// </sumary>
            /// <param name="hole">the hole to view</param>
            public static Command LookAtHoleTeeLeft(int hole)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "LookAtHoleTeeLeft";
                cmd.Parameters = new object[] { hole };
                return cmd;
            }

            /// <sumary>
            /// Move the camera to look at a hole's tee markers.
            /// </sumary>
            /// <param name="hole">the hole to view</param>
            public static Command LookAtTee(int hole)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "LookAtTee";
                cmd.Parameters = new object[] { hole };
                return cmd;
            }

            /// <sumary>
            /// Create a move camera command used to query if done.
            /// </sumary>
            /// <param name="id">a unique identifier</param>
            /// <param name="position">the world space position in meters before stage transforms</param>
            /// <param name="target">the world space target in meters before stage transforms</param>
            /// <param name="positionHeight">the height to smoothly transition the position to the stage in meters after stage transforms</param>
            /// <param name="targetHeight">the height to smoothly transition the target to the stage in meters after stage transforms</param>
            /// <param name="time">the desired time in seconds to move the camera </param>
            public static Command MoveCamera(string id, Vector3 position, Vector3 target, float positionHeight, float targetHeight, float time)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "MoveCamera";
                // position and target are before stage transforms, but the two heights are after
                // them. Mixing the frames shifts the camera by the stage offset.
                cmd.Parameters = new object[] { id, position, target, positionHeight, targetHeight, time };
                return cmd;
            }

            /// <sumary>
            /// Turns Ncam on or off.
            /// </sumary>
            /// <param name="enable">true to enable, false to disable</param>
            public static Command Ncam(bool enable)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "Ncam";
                cmd.Parameters = new object[] { enable };
                return cmd;
            }

            /// <sumary>
            /// Sets Ncam's sideways position adjustments and euler angle adjustments.
            /// </sumary>
            /// <param name="sidewaysOffset">the sideways position multipliers</param>
            /// <param name="euler">the euler angle offsets</param>
            /// <param name="additiveScale">the euler angle adjustment multipler</param>
            public static Command NcamOffset(Vector3 sidewaysOffset, Vector3 euler, float additiveScale)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "NcamOffset";
                cmd.Parameters = new object[] { sidewaysOffset, euler, additiveScale };
                return cmd;
            }

            /// <sumary>
            /// Pauses or plays the flythrough camera on the current selected hole.
            /// </sumary>
            /// <param name="pause">a flag to pause</param>
            public static Command PauseFlyBy(bool pause)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "PauseFlyBy";
                cmd.Parameters = new object[] { pause };
                return cmd;
            }

            /// <sumary>
            /// Play the flythrough camera on the current selected hole.
            /// </sumary>
            public static Command PlayFlyBy()
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "PlayFlyBy";
                cmd.Parameters = new object[] { };
                return cmd;
            }

            /// <sumary>
            /// Plays a predictive putt animation for a ball.
            /// </sumary>
            /// <param name="ballID">the live ball's unique identifier</param>
            public static Command PlayPredictivePuttAnimation(string ballID)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "PlayPredictivePuttAnimation";
                cmd.Parameters = new object[] { ballID };
                return cmd;
            }

            /// <sumary>
            /// Sets the predictive ball and starts a predictive putt animation.
            /// </sumary>
            /// <param name="ballID">the live ball's unique identifier</param>
            /// <param name="lineID">the predicted line's unique identifier</param>
            /// <param name="playerPosition">the player's position before stage transformation</param>
            /// <param name="pinPosition">the hole's pin position before stage transformation</param>
            /// <param name="hole">the 1-based hole index</param>
            /// <param name="stimp">the 1-based stimp index
            /// This is a non-zero index that uses green settings overrides, if any.
            /// </param>
            /// <param name="color">the color of the ball as rgba unsigned integer</param>
            /// <param name="lineWidth">the predicted line width in meters</param>
            /// <param name="alpha">the predicted line alpha</param>
            /// <param name="terrainOffset">the predicted line offset</param>
            public static Command PredictivePutt(string ballID, string lineID, Vector3 playerPosition, Vector3 pinPosition, int hole, int stimp, int color, float lineWidth, float alpha, float terrainOffset)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "PredictivePutt";
                // Here hole and stimp are documented as 1-based. Neighbouring ints in the same
                // list (color) are not indexes, so a swap still compiles.
                cmd.Parameters = new object[] { ballID, lineID, playerPosition, pinPosition, hole, stimp, color, lineWidth, alpha, terrainOffset };
                return cmd;
            }

            /// <sumary>
            /// Removes a scene's graphic.
            /// </sumary>
            /// <param name="guid">the graphic's unique identifier</param>
            public static Command Remove(string guid)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "Remove";
                // Remove(string) and Remove(string[]) differ only by whether element 0 is a string
                // or an array.
                cmd.Parameters = new object[] { guid };
                return cmd;
            }

            /// <sumary>
            /// Removes a scene's fixtures.
            /// </sumary>
            /// <param name="guids">an array of fixture unique identifiers</param>
            public static Command Remove(string[] guids)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "Remove";
                cmd.Parameters = new object[] { guids };
                return cmd;
            }

            /// <sumary>
            /// Removes an overlay graphic.
            /// </sumary>
            /// <param name="guid">a graphic's unique identifier</param>
            public static Command RemoveOverlayGraphic(string guid)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "RemoveOverlayGraphic";
                cmd.Parameters = new object[] { guid };
                return cmd;
            }

            /// <sumary>
            /// Removes a scene graphic.
            /// </sumary>
            /// <param name="guid">a graphic's unique identifier</param>
            public static Command RemoveSceneGraphic(string guid)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "RemoveSceneGraphic";
                cmd.Parameters = new object[] { guid };
                return cmd;
            }

            /// <sumary>
            /// Removes a shot.
            /// </sumary>
            /// <param name="id">the unique identifier</param>
            public static Command RemoveShot(string id)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "RemoveShot";
                cmd.Parameters = new object[] { id };
                return cmd;
            }

            /// <sumary>
            /// Creates a new instance of the holes and greens on a stage.
            /// </sumary>
            public static Command RestoreHoles()
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "RestoreHoles";
                cmd.Parameters = new object[] { };
                return cmd;
            }

            /// <sumary>
            /// Sets the colors.
            /// </sumary>
            /// <param name="colors">a label name to base 64 string png map</param>
            public static Command SetColors(string[] colors)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "SetColors";
                cmd.Parameters = new object[] { colors };
                // The parameter is a flat string array, although the doc describes a map. Any
                // pairing of labels to images must come from the order of the elements.
                return cmd;
            }

            /// <sumary>
            /// Sets the flag texture.
            /// </sumary>
            /// <param name="bytes">the raw bytes for the png texture</param>
            public static Command SetFlagTexture(byte[] bytes)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "SetFlagTexture";
                // Json.NET writes a byte[] as one base64 string, not as a number array. The PNG
                // bytes therefore arrive as text, unlike SetGreenSkirtTexture, where the caller
                // supplies the base64 itself.
                cmd.Parameters = new object[] { bytes };
                return cmd;
            }

            /// <sumary>
            /// Sets the green grid skirt texture.
            /// </sumary>
            /// <param name="baseGraphic">the png image as a base64 string</param>
            public static Command SetGreenSkirtTexture(string baseGraphic)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "SetGreenSkirtTexture";
                // The caller must already have base64-encoded the image. This string is sent as is
                // and is not encoded again.
                cmd.Parameters = new object[] { baseGraphic };
                return cmd;
            }

            /// <sumary>
            /// Sets the hole wooden skirt texture.
            /// </sumary>
            /// <param name="baseGraphic">the png image as a base64 string</param>
            public static Command SetHoleSkirtTexture(string baseGraphic)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "SetHoleSkirtTexture";
                cmd.Parameters = new object[] { baseGraphic };
                return cmd;
            }

            /// <sumary>
            /// Sets the shadow variables.
            /// </sumary>
            /// <param name="rescale">the adjustment in distance over the target length</param>
            /// <param name="minPixels">the minimum number of pixels to display</param>
            /// <param name="transparency">the overall transparency from 0.0 to 1.0</param>
            public static Command SetShadowVariables(float rescale, int minPixels, float transparency)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "SetShadowVariables";
                cmd.Parameters = new object[] { rescale, minPixels, transparency };
                return cmd;
            }

            /// <sumary>
            /// Sets the speed value in meters per hour.
            /// </sumary>
            /// <param name="speed">the movement speed per tick in meters per hour</param>
            public static Command SetSpeedFlyBy(float speed)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "SetSpeedFlyBy";
                cmd.Parameters = new object[] { speed };
                return cmd;
            }

            /// <sumary>
            /// Sets the shadow variables.
            /// </sumary>
            /// <param name="rescale">the adjustment in distance over the target length</param>
            /// <param name="minPixels">the minimum number of pixels to display</param>
            /// <param name="transparency">the overall transparency from 0.0 to 1.0</param>
            public static Command SetTubeVariables(float rescale, int minPixels, float transparency)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "SetTubeVariables";
                cmd.Parameters = new object[] { rescale, minPixels, transparency };
                return cmd;
            }

            /// <sumary>
            /// Shows a scene's graphic.
            /// </sumary>
            /// <param name="guid">the graphic's unique identifier</param>
            public static Command Show(string guid)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "Show";
                // Show(string) and Show(string[]) differ only by whether element 0 is a string or
                // an array.
                cmd.Parameters = new object[] { guid };
                return cmd;
            }

            /// <sumary>
            /// Shows a scene's fixtures.
            /// </sumary>
            /// <param name="guids">an array of fixture unique identifiers</param>
            public static Command Show(string[] guids)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "Show";
                cmd.Parameters = new object[] { guids };
                return cmd;
            }

            /// <sumary>
            /// Move the camera to look at a hole.
            /// </sumary>
            /// <param name="hole">the hole to view</param>
            public static Command ShowGreen(int hole)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "ShowGreen";
                cmd.Parameters = new object[] { hole };
                return cmd;
            }

            /// <sumary>
            /// Move the camera to look at a flag.
            /// </sumary>
            /// <param name="hole">the hole to view</param>
            public static Command ShowHole(int hole)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "ShowHole";
                cmd.Parameters = new object[] { hole };
                return cmd;
            }

            /// <sumary>
            /// Shows an overlay graphic.
            /// </sumary>
            /// <param name="guid">a graphic's unique identifier</param>
            public static Command ShowOverlayGraphic(string guid)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "ShowOverlayGraphic";
                cmd.Parameters = new object[] { guid };
                return cmd;
            }

            /// <sumary>
            /// Shows a scene graphic.
            /// </sumary>
            /// <param name="guid">a graphic's unique identifier</param>
            public static Command ShowSceneGraphic(string guid)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "ShowSceneGraphic";
                cmd.Parameters = new object[] { guid };
                return cmd;
            }

            /// <sumary>
            /// Sets the staging positions and target.
            /// </sumary>
            /// <param name="position">the world space position in meters before stage transforms</param>
            /// <param name="target">the world space target in meters before stage transforms</param>
            /// <param name="positionHeight">the height to smoothly transition the position to the stage in meters after stage transforms</param>
            /// <param name="targetHeight">the height to smoothly transition the target to the stage in meters after stage transforms</param>
            public static Command Stage(Vector3 position, Vector3 target, float positionHeight, float targetHeight)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "Stage";
                // position and target use a different coordinate frame from the heights, as in
                // MoveCamera.
                cmd.Parameters = new object[] { position, target, positionHeight, targetHeight };
                return cmd;
            }

            /// <sumary>
            /// Stages the flythrough camera on a hole.
            /// </sumary>
            /// <param name="hole">the specified hole to stage on</param>
            /// <param name="speed">the speed value in meters per hour</param>
            public static Command StageFlyBy(int hole, float speed)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "StageFlyBy";
                cmd.Parameters = new object[] { hole, speed };
                return cmd;
            }

            /// <sumary>
            /// Stages the greend grid.
            /// </sumary>
            /// <param name="hole">the specified hole to stage on</param>
            public static Command StageGreenGrid(int hole)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "StageGreenGrid";
                cmd.Parameters = new object[] { hole };
                return cmd;
            }

            /// <sumary>
            /// Stages a predictive putt line.
            /// </sumary>
            /// <param name="lineGuid">the predictive line unique identifier</param>
            public static Command StagePredictivePutt(string lineGuid)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "StagePredictivePutt";
                cmd.Parameters = new object[] { lineGuid };
                return cmd;
            }

            /// <sumary>
            /// Stops a predictive putt animation for a ball.
            /// </sumary>
            /// <param name="ballID">the live ball's unique identifier</param>
            public static Command StopPredictivePuttAnimation(string ballID)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "StopPredictivePuttAnimation";
                cmd.Parameters = new object[] { ballID };
                return cmd;
            }

            /// <sumary>
            /// Syncronizes by index the positions of all flags.
            /// </sumary>
            /// <param name="pins">the pin positions in meters before stage transformation</param>
            public static Command SyncPins(Vector3[] pins)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "SyncPins";
                // Pins are matched to holes by array index, so element 0 is the first hole. An
                // array in a different order moves every flag.
                cmd.Parameters = new object[] { pins };
                return cmd;
            }

            /// <sumary>
            /// Syncronizes by index the positions of all tees.
            /// </sumary>
            /// <param name="tees">the tee positions in meters before stage transformation</param>
            public static Command SyncTees(Vector3[] tees)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "SyncTees";
                // Tees are matched to holes by array index, as in SyncPins.
                cmd.Parameters = new object[] { tees };
                return cmd;
            }

            /// <sumary>
            /// Sets the base 64 string graphic for an overlay.
            /// </sumary>
            /// <param name="guid">a graphic's unique identifier</param>
            /// <param name="baseGraphic">the png image as a base64 string</param>
            public static Command UpdateOverlayGraphic(string guid, string baseGraphic)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "UpdateOverlayGraphic";
                cmd.Parameters = new object[] { guid, baseGraphic };
                return cmd;
            }

            /// <sumary>
            /// Sets the position of an overlay graphic.
            /// </sumary>
            /// <param name="guid">a graphic's unique identifier</param>
            /// <param name="screenPosition">the screen anchor position</param>
            public static Command UpdateOverlayGraphicPosition(string guid, object screenPosition)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "UpdateOverlayGraphicPosition";
                // screenPosition is typed object, so its shape depends on the runtime type, as in
                // AddOverlayGraphic.
                cmd.Parameters = new object[] { guid, screenPosition };
                return cmd;
            }

            /// <sumary>
            /// Updates a scene graphic.
            /// </sumary>
            /// <param name="guid">a graphic's unique identifier</param>
            /// <param name="baseGraphic">the png image as a base64 string</param>
            public static Command UpdateSceneGraphic(string guid, string baseGraphic)
            {
                Command cmd = new Command();
                cmd.Type = "BroadcastSuite";
                cmd.Method = "UpdateSceneGraphic";
                cmd.Parameters = new object[] { guid, baseGraphic };
                return cmd;
            }

        }
        /// <sumary>
        /// Contains static functions for <see cref="CameraController" />.
        /// </sumary>
        public static class CameraController
        {
            /// <sumary>
            /// Sets the bayOffset property.
            /// </sumary>
            public static Command SetBayOffset(float value)
            {
                Command cmd = new Command();
                cmd.Type = "CameraController";
                // Property setters across these classes share the method name "SetVar" and are
                // told apart only by the name string in element 0.
                cmd.Method = "SetVar";
                // For every "SetVar" command, element 0 is the property name and element 1 is the
                // value. The string must match the property name the engine expects exactly; the
                // compiler does not check it.
                cmd.Parameters = new object[] { "bayOffset", value };
                return cmd;
            }

            /// <sumary>
            /// Activates a play camera.
            /// </sumary>
            /// <param name="playCamera">the camera id</param>
            public static Command Activate(PlayCamera playCamera)
            {
                Command cmd = new Command();
                cmd.Type = "CameraController";
                cmd.Method = "Activate";
                // PlayCamera is sent as its integer value, so renumbering the enum retargets every
                // camera command.
                cmd.Parameters = new object[] { playCamera };
                return cmd;
            }

            /// <sumary>
            /// Points a play camera at a target.
            /// </sumary>
            /// <param name="playCamera">the camera id</param>
            public static Command Aim(PlayCamera playCamera)
            {
                Command cmd = new Command();
                cmd.Type = "CameraController";
                cmd.Method = "Aim";
                cmd.Parameters = new object[] { playCamera };
                return cmd;
            }

            /// <sumary>
            /// Generates a fly by camera flight path based on the starting position.
            /// </sumary>
            /// <param name="holeIndex">the hole index</param>
            /// <param name="teePosition">the position of the tee in meters</param>
            /// <param name="pinPosition">the position of the hole in meters</param>
            public static Command GenerateFlyBy(int holeIndex, Vector3 teePosition, Vector3 pinPosition)
            {
                Command cmd = new Command();
                cmd.Type = "CameraController";
                cmd.Method = "GenerateFlyBy";
                cmd.Parameters = new object[] { holeIndex, teePosition, pinPosition };
                return cmd;
            }

            /// <sumary>
            /// Pauses or continues playing a play camera.
            /// </sumary>
            /// <param name="playCamera">the camera id</param>
            /// <param name="pause">indicates whether or it the camera will pause or continue playing</param>
            public static Command Pause(PlayCamera playCamera, bool pause)
            {
                Command cmd = new Command();
                cmd.Type = "CameraController";
                cmd.Method = "Pause";
                cmd.Parameters = new object[] { playCamera, pause };
                return cmd;
            }

            /// <sumary>
            /// Sets the camera target.
            /// </sumary>
            /// <param name="playCamera">the camera id</param>
            /// <param name="autoExit">auto exit to default camera action when target unreachable</param>
            /// <param name="position">the target position in meters before a stage transformation</param>
            /// <param name="target">the target aim position in meters before a stage transformation</param>
            /// <param name="normal">the target normal</param>
            /// <param name="rotation">the target rotation</param>
            public static Command Set(PlayCamera playCamera, bool autoExit, Vector3 position, Vector3 target, Vector3 normal, Quaternion rotation)
            {
                Command cmd = new Command();
                cmd.Type = "CameraController";
                cmd.Method = "Set";
                // Quaternion is written from its public X, Y, Z and W fields as x, y, z, w.
                // PlayCamera goes out as an integer enum value.
                cmd.Parameters = new object[] { playCamera, autoExit, position, target, normal, rotation };
                return cmd;
            }

            /// <sumary>
            /// Sets the camera speed.
            /// </sumary>
            /// <param name="playCamera">the camera id</param>
            /// <param name="speed">the speed in meters per hour</param>
            /// <param name="time">special camera time in seconds</param>
            public static Command SetSpeed(PlayCamera playCamera, float speed, float time)
            {
                Command cmd = new Command();
                cmd.Type = "CameraController";
                cmd.Method = "SetSpeed";
                cmd.Parameters = new object[] { playCamera, speed, time };
                return cmd;
            }

            /// <sumary>
            /// Starts a play camera.
            /// </sumary>
            /// <param name="playCamera">the camera id</param>
            public static Command Start(PlayCamera playCamera)
            {
                Command cmd = new Command();
                cmd.Type = "CameraController";
                cmd.Method = "Start";
                cmd.Parameters = new object[] { playCamera };
                return cmd;
            }

            /// <sumary>
            /// Starts a game.
            /// </sumary>
            public static Command StartGame()
            {
                Command cmd = new Command();
                cmd.Type = "CameraController";
                cmd.Method = "StartGame";
                cmd.Parameters = new object[] { };
                return cmd;
            }

            /// <sumary>
            /// Starts a hole and generates flythrough and predictive camera parameters.
            /// </sumary>
            /// <param name="holeIndex">the hole index</param>
            /// <param name="teePosition">the position of the tee in meters</param>
            /// <param name="pinPosition">the position of the hole in meters</param>
            public static Command StartHole(int holeIndex, Vector3 teePosition, Vector3 pinPosition)
            {
                Command cmd = new Command();
                cmd.Type = "CameraController";
                cmd.Method = "StartHole";
                cmd.Parameters = new object[] { holeIndex, teePosition, pinPosition };
                return cmd;
            }

            /// <sumary>
            /// Stops a play camera.
            /// </sumary>
            /// <param name="playCamera">the camera id</param>
            public static Command Stop(PlayCamera playCamera)
            {
                Command cmd = new Command();
                cmd.Type = "CameraController";
                cmd.Method = "Stop";
                cmd.Parameters = new object[] { playCamera };
                return cmd;
            }

            /// <sumary>
            /// Updates the bayOffset property and all play cameras' offset.
            /// </sumary>
            public static Command UpdateBayOffset(float bayOffset)
            {
                Command cmd = new Command();
                cmd.Type = "CameraController";
                cmd.Method = "UpdateBayOffset";
                cmd.Parameters = new object[] { bayOffset };
                return cmd;
            }

        }
        /// <sumary>
        /// Contains static functions for <see cref="CommandLine" />.
        /// </sumary>
        public static class CommandLine
        {
            /// <sumary>
            /// Sets the debugLevel property.
            /// </sumary>
            public static Command SetDebugLevel(DebugLevel value)
            {
                Command cmd = new Command();
                cmd.Type = "CommandLine";
                cmd.Method = "SetVar";
                // DebugLevel is sent as an integer. Each SetDebugLevel in this file goes to a
                // different Type, so the level is set per component, not globally.
                cmd.Parameters = new object[] { "debugLevel", value };
                return cmd;
            }

            /// <sumary>
            /// Loads an array of commands.
            /// </sumary>
            public static Command LoadCmds(string json)
            {
                Command cmd = new Command();
                cmd.Type = "CommandLine";
                cmd.Method = "LoadCmds";
                // The JSON goes inside a JSON string, so its quotes are escaped once more. It is
                // not spliced in as nested objects.
                cmd.Parameters = new object[] { json };
                return cmd;
            }

        }
        /// <sumary>
        /// Contains static functions for <see cref="Config" />.
        /// </sumary>
        public static class Config
        {
            /// <sumary>
            /// Sets the challengeConfig property.
            /// </sumary>
            public static Command SetChallengeConfig(ChallengeConfig value)
            {
                Command cmd = new Command();
                cmd.Type = "Config";
                cmd.Method = "SetVar";
                // value is serialized by its public members under the shared settings. Null
                // members are omitted, and the receiver sees them as absent, not as null.
                cmd.Parameters = new object[] { "challengeConfig", value };
                return cmd;
            }

            /// <sumary>
            /// Sets the gameConfig property.
            /// </sumary>
            public static Command SetGameConfig(GameConfig value)
            {
                Command cmd = new Command();
                cmd.Type = "Config";
                cmd.Method = "SetVar";
                cmd.Parameters = new object[] { "gameConfig", value };
                return cmd;
            }

            /// <sumary>
            /// Sets the globalConfig property.
            /// </sumary>
            public static Command SetGlobalConfig(GlobalConfig value)
            {
                Command cmd = new Command();
                cmd.Type = "Config";
                cmd.Method = "SetVar";
                cmd.Parameters = new object[] { "globalConfig", value };
                return cmd;
            }

            /// <sumary>
            /// Sets the hostConfig property.
            /// </sumary>
            public static Command SetHostConfig(HostConfig value)
            {
                Command cmd = new Command();
                cmd.Type = "Config";
                cmd.Method = "SetVar";
                cmd.Parameters = new object[] { "hostConfig", value };
                return cmd;
            }

            /// <sumary>
            /// Sets the loadingConfig property.
            /// </sumary>
            public static Command SetLoadingConfig(LoadingConfig value)
            {
                Command cmd = new Command();
                cmd.Type = "Config";
                cmd.Method = "SetVar";
                cmd.Parameters = new object[] { "loadingConfig", value };
                return cmd;
            }

            /// <sumary>
            /// Sets the playerConfig property.
            /// </sumary>
            public static Command SetPlayerConfig(PlayerConfig value)
            {
                Command cmd = new Command();
                cmd.Type = "Config";
                cmd.Method = "SetVar";
                cmd.Parameters = new object[] { "playerConfig", value };
                return cmd;
            }

            /// <sumary>
            /// Sets the uiConfig property.
            /// </sumary>
            public static Command SetUIConfig(InterfaceConfig value)
            {
                Command cmd = new Command();
                cmd.Type = "Config";
                cmd.Method = "SetVar";
                cmd.Parameters = new object[] { "uiConfig", value };
                return cmd;
            }

            /// <sumary>
            /// Loads configuration settings from an object.
            /// </sumary>
            /// <param name="save">a configuration save object</param>
            public static Command LoadGame(object save)
            {
                Command cmd = new Command();
                cmd.Type = "Config";
                cmd.Method = "LoadGame";
                // save is typed object, so its JSON shape is set by the runtime type passed in.
                cmd.Parameters = new object[] { save };
                return cmd;
            }

            /// <sumary>
            /// Loads configuration settings from a text blob.
            /// </sumary>
            /// <param name="json">a json text object</param>
            public static Command LoadGameText(string json)
            {
                Command cmd = new Command();
                cmd.Type = "Config";
                cmd.Method = "LoadGameText";
                // The text is sent as one escaped string, not parsed here. Malformed JSON is only
                // found by the receiver.
                cmd.Parameters = new object[] { json };
                return cmd;
            }

        }
        /// <sumary>
        /// Contains static functions for <see cref="Configuration" />.
        /// </sumary>
        public static class Configuration
        {
            public static class Event
            {
                /// <summary>
                /// The string values are the wire names used with Subscribe. Changing a value
                /// breaks subscribers even though the constant name still compiles.
                /// </summary>
                public const string OnCourseLoad = "OnCourseLoad";
                public const string OnCourseLoaded = "OnCourseLoaded";
                public const string OnCourseUnload = "OnCourseUnload";
                public const string OnCourseUnloaded = "OnCourseUnloaded";
                public const string OnLoad = "OnLoad";
                public const string OnLoaded = "OnLoaded";
                public const string OnUnload = "OnUnload";
                public const string OnUnloaded = "OnUnloaded";
            }

            /// <sumary>
            /// Adds a new game to a host.
            /// </sumary>
            /// <param name="name">the name of the game</param>
            /// <param name="externalGameID">the external identifier for the game</param>
            /// <param name="ball">whether or not to use orange or white balls</param>
            /// <param name="score">whether or not to use stoke play or scramble off each tee</param>
            /// <param name="play">whether or not to play 18 holes or 9 holes with golf carts</param>
            /// <param name="difficulty">the game difficulty, deprecated</param>
            /// <param name="startHole">the starting hole 0 through n-1 where n is the max number of holes</param>
            /// <param name="holeSelection">the list of holes to play or empty for default</param>
            /// <param name="gimmies">the distance in meters from the pin that is auto-considered 'in the hole'</param>
            /// <param name="autoGimmies">automatically gimme putts and don't require the user to putt on the green</param>
            /// <param name="shotTimer">whether or not to use a shot timer</param>
            /// <param name="mulligans">whether or not to allow retries after a shot is selected but not yet played</param>
            /// <param name="handicapped">whether or not to factor in player's handicap into the game</param>
            /// <param name="manualFinish">whether or not to force manual finish</param>
            public static Command AddGame(string name, string externalGameID, GameBall ball, GameScore score, GamePlay play, GameDifficulty difficulty, int startHole, bool[] holeSelection, float gimmies, bool autoGimmies, bool shotTimer, bool mulligans, bool handicapped, GameManualFinish manualFinish)
            {
                Command cmd = new Command();
                cmd.Type = "Configuration";
                cmd.Method = "AddGame";
                // holeSelection is an array of bools per hole, sent as a JSON array; null goes out
                // as null in this slot. The enum arguments are sent as integers, so renumbering
                // GameBall, GameScore, GamePlay, GameDifficulty or GameManualFinish changes the
                // game created.
                cmd.Parameters = new object[] { name, externalGameID, ball, score, play, difficulty, startHole, holeSelection, gimmies, autoGimmies, shotTimer, mulligans, handicapped, manualFinish };
                return cmd;
            }

            /// <sumary>
            /// Adds a new game to a host.
            /// </sumary>
            /// <param name="name">the name of the game</param>
            /// <param name="externalGameID">the external identifier for the game</param>
            /// <param name="ball">whether or not to use orange or white balls</param>
            /// <param name="score">whether or not to use stoke play or scramble off each tee</param>
            /// <param name="play">whether or not to play 18 holes or 9 holes with golf carts</param>
            /// <param name="difficulty">the game difficulty, deprecated</param>
            /// <param name="startHole">the starting hole 0 through n-1 where n is the max number of holes</param>
            /// <param name="holeSelection">the list of holes to play or empty for default</param>
            /// <param name="gimmies">the distance in meters from the pin that is auto-considered 'in the hole'</param>
            /// <param name="autoGimmies">automatically gimme putts and don't require the user to putt on the green</param>
            /// <param name="shotTimer">whether or not to use a shot timer</param>
            /// <param name="mulligans">whether or not to allow retries after a shot is selected but not yet played</param>
            /// <param name="handicapped">whether or not to factor in player's handicap into the game</param>
            /// <param name="manualFinish">whether or not to force manual finish</param>
            /// <param name="game">the game to play</param>
            /// <param name="challengeName">the player-visible name of the challenge</param>
            /// <param name="attempts">the attempts per round</param>
            /// <param name="rounds">the number of rounds</param>
            /// <param name="timeLimit">the time limit for the round within the challenge, none = 0, minutes &lt; 63, seconds &lt; 60</param>
            /// <param name="extra">the extra settings for the challlenge</param>
            /// <param name="scoreMethod">the challenge score method: absolute average or absolute total</param>
            /// <param name="easyMode">indicates overlay markers should always be enabled</param>
            /// <param name="isEvent">indicates it is part of a larger event series, must use unique external ids for all games</param>
            public static Command AddGame(string name, string externalGameID, GameBall ball, GameScore score, GamePlay play, GameDifficulty difficulty, int startHole, bool[] holeSelection, float gimmies, bool autoGimmies, bool shotTimer, bool mulligans, bool handicapped, GameManualFinish manualFinish, ChallengeGame game, string challengeName, int attempts, int rounds, float timeLimit, IDictionary<string, string> extra, ChallengeScore scoreMethod, bool easyMode, bool isEvent)
            {
                Command cmd = new Command();
                cmd.Type = "Configuration";
                cmd.Method = "AddGame";
                // The first 14 elements repeat the shorter overload in the same order. The
                // challenge fields are appended after them, so the receiver can tell the overloads
                // apart by count, 14 versus 23.
                cmd.Parameters = new object[] { name, externalGameID, ball, score, play, difficulty, startHole, holeSelection, gimmies, autoGimmies, shotTimer, mulligans, handicapped, manualFinish, game, challengeName, attempts, rounds, timeLimit, extra, scoreMethod, easyMode, isEvent };
                return cmd;
            }

            /// <sumary>
            /// Adds a player to a game.
            /// </sumary>
            /// <param name="game">the game identifier</param>
            /// <param name="name">the name of the player in the game</param>
            /// <param name="externalPlayerID">the external identifier for the player</param>
            /// <param name="handicap">the handicap of the player in relationship to a course slope and rating</param>
            /// <param name="handedness">the handedness of the player (true is right, false is left)</param>
            /// <param name="unitDistance">the system of distance units used (metric or English)</param>
            /// <param name="unitSpeed">the system of speed units used for ball speeed</param>
            /// <param name="unitWind">the system of speed units used for wind speed</param>
            /// <param name="clubs">the player's bag (list of clubs)</param>
            /// <param name="ballType">the type of ball used, deprecated</param>
            /// <param name="device">the type of device used to signal a shot was hit</param>
            /// <param name="difficulty">the player's difficulty setting, deprecated</param>
            /// <param name="tee">the default tee the player puts the ball on</param>
            /// <param name="tracer">the tracer setting for the shot</param>
            /// <param name="deviceUniqueIdentifier">the unique identifier for the device</param>
            /// <param name="playCamera">the preferrred play camera</param>
            /// <param name="snapCamera">the preferred snap camera</param>
            /// <param name="delayTimer">the amount of time after a shot is hit before the ball is visible in seconds</param>
            /// <param name="putting">the preference for putting on or off the green</param>
            /// <param name="colorTheme">the preference for special colored markers</param>
            /// <param name="distanceMarker">the preference for the distance markers</param>
            /// <param name="greenGrid">the preference for the height map of the green</param>
            /// <param name="driverSpeed">the impact speed for average driver swing speed (0 or 67-134 mph)</param>
            /// <param name="sixSpeed">the impact speed for average six iron swing speed (0 or 66-84 mph)</param>
            /// <param name="gender">the player gender for use in summary comparisons</param>
            public static Command AddPlayer(EntityID game, string name, string externalPlayerID, float handicap, bool handedness, UnitDistance unitDistance, UnitSpeed unitSpeed, UnitSpeed unitWind, Club[] clubs, BallType ballType, PlayerDevice device, GameDifficulty difficulty, string tee, Tracer tracer, string deviceUniqueIdentifier, PlayCamera playCamera, SnapCamera snapCamera, int delayTimer, GamePutting putting, ColorTheme colorTheme, DistanceMarker distanceMarker, GreenGridOptions greenGrid, int driverSpeed, int sixSpeed, Gender gender)
            {
                Command cmd = new Command();
                cmd.Type = "Configuration";
                cmd.Method = "AddPlayer";
                // This list has 25 positions with several adjacent same-typed neighbours:
                // unitSpeed and unitWind, playCamera and snapCamera, driverSpeed and sixSpeed. A
                // swap compiles silently.
                cmd.Parameters = new object[] { game, name, externalPlayerID, handicap, handedness, unitDistance, unitSpeed, unitWind, clubs, ballType, device, difficulty, tee, tracer, deviceUniqueIdentifier, playCamera, snapCamera, delayTimer, putting, colorTheme, distanceMarker, greenGrid, driverSpeed, sixSpeed, gender };
                return cmd;
            }

            public static Command AddRecordedRound(EntityID gameID, string externalPlayerID, object obj)
            {
                Command cmd = new Command();
                cmd.Type = "Configuration";
                cmd.Method = "AddRecordedRound";
                // obj is typed object, and its serialized shape depends on the runtime type.
                cmd.Parameters = new object[] { gameID, externalPlayerID, obj };
                return cmd;
            }

            /// <sumary>
            /// Adds a new team to a host.
            /// </sumary>
            /// <param name="game">the game identifier</param>
            /// <param name="color">the team color as an enum index</param>
            /// <param name="players">the team roster as an array of player indexes</param>
            public static Command AddTeam(EntityID game, TeamColor color, int[] players)
            {
                Command cmd = new Command();
                cmd.Type = "Configuration";
                cmd.Method = "AddTeam";
                // players holds player indexes. Its meaning depends on the order in which
                // AddPlayer was sent for this game.
                cmd.Parameters = new object[] { game, color, players };
                return cmd;
            }

            /// <sumary>
            /// Closes the host for new connections.
            /// </sumary>
            public static Command CloseHost()
            {
                Command cmd = new Command();
                cmd.Type = "Configuration";
                cmd.Method = "CloseHost";
                cmd.Parameters = new object[] { };
                return cmd;
            }

            /// <sumary>
            /// Creates a Host that other clients may join.
            /// </sumary>
            /// <param name="name">the name of the host/stage</param>
            /// <param name="course">the name of the course</param>
            /// <param name="maxConnections">the max number of clients that can connect</param>
            /// <param name="pinTag">the render tag used to identify the pin positions</param>
            /// <param name="pinPositions">the position of all the pins</param>
            /// <param name="windMode">the wind mode for visual effects</param>
            /// <param name="lighting">the time of day for the sky box</param>
            /// <param name="stimpMeter">the default stimp meter setting for the whole stage</param>
            /// <param name="greenFirmness">the default green firmness setting for the whole stage</param>
            /// <param name="fairwayFirmness">the default turf firmness setting for the whole stage</param>
            /// <param name="greenQuality">the rough to close settings for the cup and flag on the green</param>
            [Obsolete("Use new create host arguments.")]
            public static Command CreateHost(string name, string course, int maxConnections, string pinTag, Vector3[] pinPositions, WindMode windMode, Lighting lighting, Stimp stimpMeter, Firmness greenFirmness, Firmness fairwayFirmness, GreenQuality greenQuality)
            {
                Command cmd = new Command();
                cmd.Type = "Configuration";
                cmd.Method = "CreateHost";
                // This older overload sends 11 parameters and the newer one 13, with teeTag and
                // teePositions inserted at positions 3 and 4. The receiver can only tell them
                // apart by count.
                cmd.Parameters = new object[] { name, course, maxConnections, pinTag, pinPositions, windMode, lighting, stimpMeter, greenFirmness, fairwayFirmness, greenQuality };
                return cmd;
            }
            /// <sumary>
            /// Creates a Host that other clients may join.
            /// </sumary>
            /// <param name="name">the name of the host/stage</param>
            /// <param name="course">the name of the course</param>
            /// <param name="maxConnections">the max number of clients that can connect</param>
            /// <param name="teeTag">the render tag used to identify the tee positions</param>
            /// <param name="teePositions">the position of all the tee markers</param>
            /// <param name="pinTag">the render tag used to identify the pin positions</param>
            /// <param name="pinPositions">the position of all the pins</param>
            /// <param name="windMode">the wind mode for visual effects</param>
            /// <param name="lighting">the time of day for the sky box</param>
            /// <param name="stimpMeter">the default stimp meter setting for the whole stage</param>
            /// <param name="greenFirmness">the default green firmness setting for the whole stage</param>
            /// <param name="fairwayFirmness">the default turf firmness setting for the whole stage</param>
            /// <param name="greenQuality">the rough to close settings for the cup and flag on the green</param>
            public static Command CreateHost(string name, string course, int maxConnections, string teeTag, Vector3[] teePositions, string pinTag, Vector3[] pinPositions, WindMode windMode, Lighting lighting, Stimp stimpMeter, Firmness greenFirmness, Firmness fairwayFirmness, GreenQuality greenQuality)
            {
                Command cmd = new Command();
                cmd.Type = "Configuration";
                cmd.Method = "CreateHost";
                // teePositions and pinPositions are sent as arrays of {x, y, z}. Any pairing with
                // holes depends on their order.
                cmd.Parameters = new object[] { name, course, maxConnections, teeTag, teePositions, pinTag, pinPositions, windMode, lighting, stimpMeter, greenFirmness, fairwayFirmness, greenQuality };
                return cmd;
            }

            /// <sumary>
            /// Disables a host's game.
            /// This is a no-op and no longer supported in the API.
            /// </sumary>
            [Obsolete("Disabling games is no longer supported.")]
            public static Command DisableGame()
            {
                Command cmd = new Command();
                cmd.Type = "Configuration";
                cmd.Method = "DisableGame";
                // The command is still built and sent; only the attribute marks it as unsupported.
                cmd.Parameters = new object[] { };
                return cmd;
            }

            /// <sumary>
            /// Enables a host's game.
            /// This is a no-op and no longer supported in the API.
            /// </sumary>
            [Obsolete("Enabling games is no longer supported.")]
            public static Command EnableGame()
            {
                Command cmd = new Command();
                cmd.Type = "Configuration";
                cmd.Method = "EnableGame";
                cmd.Parameters = new object[] { };
                return cmd;
            }

            /// <sumary>
            /// Finishes the game off the current or specified hole.
            /// </sumary>
            public static Command FinishGame(EntityID game)
            {
                Command cmd = new Command();
                cmd.Type = "Configuration";
                cmd.Method = "FinishGame";
                cmd.Parameters = new object[] { game };
                return cmd;
            }

            /// <sumary>
            /// Join a host by name.
            /// </sumary>
            public static Command JoinHost(string host)
            {
                Command cmd = new Command();
                cmd.Type = "Configuration";
                cmd.Method = "JoinHost";
                cmd.Parameters = new object[] { host };
                // Shares the method name "JoinHost" with the (ip, port) overload. One parameter
                // means join by host name, two means join by address.
                return cmd;
            }

            /// <sumary>
            /// Connect to an IP and port.
            /// </sumary>
            /// <param name="ip">the IP to contact</param>
            /// <param name="port">the port to contact</param>
            public static Command JoinHost(string ip, ushort port)
            {
                Command cmd = new Command();
                cmd.Type = "Configuration";
                cmd.Method = "JoinHost";
                // ushort limits the port to 0 through 65535 at compile time. It serializes as a
                // plain JSON number.
                cmd.Parameters = new object[] { ip, port };
                return cmd;
            }

            /// <sumary>
            /// Leaves the host as a Client.
            /// </sumary>
            public static Command LeaveHost()
            {
                Command cmd = new Command();
                cmd.Type = "Configuration";
                cmd.Method = "LeaveHost";
                cmd.Parameters = new object[] { };
                return cmd;
            }

            /// <sumary>
            /// Loads the Host's Course.
            /// </sumary>
            public static Command LoadCourse()
            {
                Command cmd = new Command();
                cmd.Type = "Configuration";
                cmd.Method = "LoadCourse";
                cmd.Parameters = new object[] { };
                return cmd;
            }

            /// <sumary>
            /// Gracefully shuts down the GolfStage.
            /// </sumary>
            public static Command Quit()
            {
                Command cmd = new Command();
                cmd.Type = "Configuration";
                cmd.Method = "Quit";
                cmd.Parameters = new object[] { };
                return cmd;
            }

            /// <sumary>
            /// Removes a game from a host.
            /// </sumary>
            /// <param name="game">the game identifier</param>
            public static Command RemoveGame(EntityID game)
            {
                Command cmd = new Command();
                cmd.Type = "Configuration";
                cmd.Method = "RemoveGame";
                cmd.Parameters = new object[] { game };
                return cmd;
            }

            public static Command ResumeRecordedRound(EntityID gameID, string externalPlayerID, object obj)
            {
                Command cmd = new Command();
                cmd.Type = "Configuration";
                cmd.Method = "ResumeRecordedRound";
                // Same parameter shape as AddRecordedRound; only the method name differs.
                cmd.Parameters = new object[] { gameID, externalPlayerID, obj };
                return cmd;
            }

            /// <sumary>
            /// Sets ansel capture custom settings.
            /// </sumary>
            /// <param name="translationalSpeedInWorldUnitsPerSecond">the sideways keyboard movement</param>
            /// <param name="rotationalSpeedInDegreesPerSecond">the mouse rotation speed</param>
            /// <param name="captureLatency">the delay between pressing the capture button and the time the screenshot is taken</param>
            /// <param name="captureSettleLatency">the delay between processing the capture for post processing and saving the screenshot</param>
            /// <param name="metersInWorldUnit">OBSOLETE</param>
            public static Command SetAnsel(float translationalSpeedInWorldUnitsPerSecond, float rotationalSpeedInDegreesPerSecond, int captureLatency, int captureSettleLatency, float metersInWorldUnit)
            {
                Command cmd = new Command();
                cmd.Type = "Configuration";
                cmd.Method = "SetAnsel";
                // metersInWorldUnit is marked obsolete, but it still holds the fifth position and
                // must be passed.
                cmd.Parameters = new object[] { translationalSpeedInWorldUnitsPerSecond, rotationalSpeedInDegreesPerSecond, captureLatency, captureSettleLatency, metersInWorldUnit };
                return cmd;
            }

            /// <sumary>
            /// Sets the bay camera offset.
            /// </sumary>
            /// <param name="elevation">the bay elevation</param>
            public static Command SetBayElevation(float elevation)
            {
                Command cmd = new Command();
                cmd.Type = "Configuration";
                cmd.Method = "SetBayElevation";
                cmd.Parameters = new object[] { elevation };
                return cmd;
            }

            /// <sumary>
            /// Sets the universal free camera.
            /// </sumary>
            public static Command SetBroadcastSuiteCamera()
            {
                Command cmd = new Command();
                cmd.Type = "Configuration";
                cmd.Method = "SetBroadcastSuiteCamera";
                cmd.Parameters = new object[] { };
                return cmd;
            }

            /// <sumary>
            /// Sets the debug level
            /// </sumary>
            /// <param name="debugLevel">the debug level</param>
            public static Command SetDebugLevel(DebugLevel debugLevel)
            {
                Command cmd = new Command();
                cmd.Type = "Configuration";
                cmd.Method = "SetDebugLevel";
                // This is a dedicated "SetDebugLevel" method on Configuration, not the "SetVar"
                // form used by the other components.
                cmd.Parameters = new object[] { debugLevel };
                return cmd;
            }

            /// <sumary>
            /// Sets the unique device identifier for a player.
            /// </sumary>
            /// <param name="gameID">the game identifier</param>
            /// <param name="playerName">the name of the player in the game</param>
            /// <param name="deviceUniqueIdentifier">the unique identifier for the device</param>
            public static Command SetDeviceIdentifier(EntityID gameID, string playerName, string deviceUniqueIdentifier)
            {
                Command cmd = new Command();
                cmd.Type = "Configuration";
                cmd.Method = "SetDeviceIdentifier";
                cmd.Parameters = new object[] { gameID, playerName, deviceUniqueIdentifier };
                return cmd;
            }

            /// <sumary>
            /// Sets the play camera free camera.
            /// </sumary>
            public static Command SetFreeCamera()
            {
                Command cmd = new Command();
                cmd.Type = "Configuration";
                cmd.Method = "SetFreeCamera";
                cmd.Parameters = new object[] { };
                return cmd;
            }

            /// <sumary>
            /// Sets the quality settings.
            /// </sumary>
            /// <param name="drawDistance">the draw distance in meters</param>
            /// <param name="shadowDistance">the draw distance in meters</param>
            /// <param name="lodBias">the LOD bias</param>
            /// <param name="turfEffectsState">the turf effects state</param>
            public static Command SetQuality(float drawDistance, float shadowDistance, float lodBias, bool turfEffectsState)
            {
                Command cmd = new Command();
                cmd.Type = "Configuration";
                cmd.Method = "SetQuality";
                cmd.Parameters = new object[] { drawDistance, shadowDistance, lodBias, turfEffectsState };
                return cmd;
            }

            /// <sumary>
            /// Sets the resolution settings.
            /// </sumary>
            /// <param name="width">the width</param>
            /// <param name="height">the height</param>
            /// <param name="fullscreen">the full screen on/off state</param>
            /// <param name="preferredRefreshRate">the preferred refresh rate</param>
            public static Command SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
            {
                Command cmd = new Command();
                cmd.Type = "Configuration";
                cmd.Method = "SetResolution";
                cmd.Parameters = new object[] { width, height, fullscreen, preferredRefreshRate };
                return cmd;
            }

            /// <sumary>
            /// Sets the quality settings.
            /// </sumary>
            /// <param name="targetFrameRate">the target frame rate</param>
            public static Command SetTargetFrameRate(int targetFrameRate)
            {
                Command cmd = new Command();
                cmd.Type = "Configuration";
                cmd.Method = "SetTargetFrameRate";
                cmd.Parameters = new object[] { targetFrameRate };
                return cmd;
            }

            /// <sumary>
            /// Sets the quality settings.
            /// </sumary>
            /// <param name="size">the texture memory size in megabytes</param>
            public static Command SetTextureSize(float size)
            {
                Command cmd = new Command();
                cmd.Type = "Configuration";
                cmd.Method = "SetTextureSize";
                cmd.Parameters = new object[] { size };
                return cmd;
            }

            /// <sumary>
            /// Sets a game's warm-up mode.
            /// </sumary>
            /// <param name="game">the game identifier</param>
            /// <param name="mode">the warm-up mode</param>
            public static Command SetWarmUpMode(EntityID game, bool mode)
            {
                Command cmd = new Command();
                cmd.Type = "Configuration";
                cmd.Method = "SetWarmUpMode";
                cmd.Parameters = new object[] { game, mode };
                return cmd;
            }

            /// <sumary>
            /// Starts a gaming session.
            /// </sumary>
            /// <param name="game">the game identifier</param>
            public static Command StartGame(EntityID game)
            {
                Command cmd = new Command();
                cmd.Type = "Configuration";
                cmd.Method = "StartGame";
                cmd.Parameters = new object[] { game };
                return cmd;
            }

            /// <sumary>
            /// Unloads the Host's Course.
            /// </sumary>
            public static Command UnloadCourse()
            {
                Command cmd = new Command();
                cmd.Type = "Configuration";
                cmd.Method = "UnloadCourse";
                cmd.Parameters = new object[] { };
                return cmd;
            }

            /// <sumary>
            /// Loads configuration settings from an object.
            /// </sumary>
            /// <param name="save">a configuration save object</param>
            public static Command LoadGame(object save)
            {
                Command cmd = new Command();
                cmd.Type = "Configuration";
                cmd.Method = "LoadGame";
                // Configuration.LoadGame has the same shape as Config.LoadGame. Only Type routes
                // it to a different receiver.
                cmd.Parameters = new object[] { save };
                return cmd;
            }

            /// <sumary>
            /// Loads configuration settings from a text blob.
            /// </sumary>
            /// <param name="json">a json text object</param>
            public static Command LoadGameText(string json)
            {
                Command cmd = new Command();
                cmd.Type = "Configuration";
                cmd.Method = "LoadGameText";
                cmd.Parameters = new object[] { json };
                return cmd;
            }

            /// <sumary>
            /// Subscribes to the event.
            /// </sumary>
            /// <param name="event">the event name</param>
            public static Command Subscribe(string @event = "")
            {
                Command cmd = new Command();
                cmd.Type = "Configuration";
                cmd.Method = "Subscribe";
                // The event name goes as one string. The constants in each Event class give valid
                // names for that component.
                cmd.Parameters = new object[] { @event };
                return cmd;
            }

        }
        /// <sumary>
        /// Contains static functions for <see cref="Connectivity" />.
        /// </sumary>
        public static class Connectivity
        {
            /// <sumary>
            /// Sets the renderStation property.
            /// </sumary>
            public static Command SetRenderStation(string value)
            {
                Command cmd = new Command();
                cmd.Type = "Connectivity";
                cmd.Method = "SetVar";
                cmd.Parameters = new object[] { "renderStation", value };
                return cmd;
            }

            /// <sumary>
            /// Connects using the provided R3 token.
            /// </sumary>
            public static Command Connect()
            {
                Command cmd = new Command();
                cmd.Type = "Connectivity";
                cmd.Method = "Connect";
                cmd.Parameters = new object[] { };
                return cmd;
            }

            /// <sumary>
            /// Unloads the Host's Course.
            /// </sumary>
            public static Command UnloadCourseAsync()
            {
                Command cmd = new Command();
                cmd.Type = "Connectivity";
                cmd.Method = "UnloadCourseAsync";
                cmd.Parameters = new object[] { };
                return cmd;
            }

        }
        /// <sumary>
        /// Contains static functions for <see cref="Console" />.
        /// </sumary>
        public static class Console
        {
            /// <sumary>
            /// Sets the debugLevel setting.
            /// </sumary>
            public static Command SetDebugLevel(DebugLevel value)
            {
                Command cmd = new Command();
                cmd.Type = "Console";
                cmd.Method = "SetVar";
                cmd.Parameters = new object[] { "debugLevel", value };
                return cmd;
            }

            /// <sumary>
            /// Clears the console.
            /// </sumary>
            public static Command Clear()
            {
                Command cmd = new Command();
                cmd.Type = "Console";
                cmd.Method = "Clear";
                cmd.Parameters = new object[] { };
                return cmd;
            }

            /// <sumary>
            /// Executes the command line.
            /// </sumary>
            /// <param name="line">the full command line</param>
            public static Command Execute(string line)
            {
                Command cmd = new Command();
                cmd.Type = "Console";
                cmd.Method = "Execute";
                cmd.Parameters = new object[] { line };
                return cmd;
            }

            /// <sumary>
            /// Lists the console lines.
            /// </sumary>
            /// <param name="line">the command line</param>
            public static Command List(string line)
            {
                Command cmd = new Command();
                cmd.Type = "Console";
                cmd.Method = "List";
                cmd.Parameters = new object[] { line };
                return cmd;
            }

            /// <sumary>
            /// Sets the list of variants for the console.
            /// </sumary>
            /// <param name="line">the command line</param>
            /// <param name="variants">the variant parameters</param>
            public static Command Variants(string line, string[] variants)
            {
                Command cmd = new Command();
                cmd.Type = "Console";
                cmd.Method = "Variants";
                cmd.Parameters = new object[] { line, variants };
                return cmd;
            }

            /// <sumary>
            /// Sets the list of variants for the console.
            /// </sumary>
            /// <param name="type">the command type</param>
            /// <param name="param">the command param</param>
            /// <param name="variants">the variant parameters</param>
            public static Command Variants(string type, string param, string[] variants)
            {
                Command cmd = new Command();
                cmd.Type = "Console";
                cmd.Method = "Variants";
                cmd.Parameters = new object[] { type, param, variants };
                return cmd;
            }

        }
        /// <sumary>
        /// Contains static functions for <see cref="ExternalControl" />.
        /// </sumary>
        public static class ExternalControl
        {
            public static class Event
            {
                public const string HideTouchKeyboard = "HideTouchKeyboard";
                public const string ShowTouchKeyboard = "ShowTouchKeyboard";
            }

            /// <sumary>
            /// Sends club data to Engine to match external launch monitor club data.
            /// </sumary>
            /// <param name="clubSpeed">the club speed is speed of the impact zone of the club face and the speed increases through the moment of impact</param>
            /// <param name="attackAngle">the attack angle is the vertical angle of the club at the moment of impact and toe/heel impact</param>
            /// <param name="clubPath">the club path is the horizontal angle of the club at the moment of impact and toe/heel impact</param>
            /// <param name="dynamicLoft">the dynamic loft is the vertical slope of the club face at the moment of impact and toe/heel impact</param>
            /// <param name="faceAngle">the face is the horizontal slope of the club face at the moment of impact and toe/heel impact</param>
            /// <param name="spinLoft">the spin loft is difference between club face angle and attack angle, and average dynamic loft (around the center of the swing)</param>
            /// <param name="faceToPath">the face to path is the difference between face angle and club path</param>
            /// <param name="swingPlane">the swing plane is the vertical angle of the club shaft as it moves through the swing</param>
            /// <param name="swingDirection">the swing direction is the horizontal angle of the club shaft as it moves through the swing</param>
            /// <param name="lowPoint">the low point is the distance from or toward the front of the golf ball</param>
            public static Command ClubData(float clubSpeed, float attackAngle, float clubPath, float dynamicLoft, float faceAngle, float spinLoft, float faceToPath, float swingPlane, float swingDirection, float lowPoint)
            {
                Command cmd = new Command();
                cmd.Type = "ExternalControl";
                cmd.Method = "ClubData";
                // Ten floats in one positional list. Any swap, such as faceAngle with clubPath,
                // compiles and sends wrong data without error.
                cmd.Parameters = new object[] { clubSpeed, attackAngle, clubPath, dynamicLoft, faceAngle, spinLoft, faceToPath, swingPlane, swingDirection, lowPoint };
                return cmd;
            }

            /// <sumary>
            /// Displays the scorecard externally.
            /// </sumary>
            /// <param name="visible">indicates whether to display the scorecard externally</param>
            public static Command DisplayScorecard(bool visible)
            {
                Command cmd = new Command();
                cmd.Type = "ExternalControl";
                cmd.Method = "DisplayScorecard";
                cmd.Parameters = new object[] { visible };
                return cmd;
            }

            /// <sumary>
            /// Ends the external game.
            /// </sumary>
            public static Command EndExternalGame()
            {
                Command cmd = new Command();
                cmd.Type = "ExternalControl";
                cmd.Method = "EndExternalGame";
                cmd.Parameters = new object[] { };
                return cmd;
            }

            /// <sumary>
            /// Launches a shot from an external launch monitor.
            /// </sumary>
            /// <param name="ballSpeed">the speed in meters per second</param>
            /// <param name="launchAngle">the angle in degrees above or below the horizontal plane at the start of the shot</param>
            /// <param name="launchDirection">the angle in degrees left or right of center for the horizontal path at the start of the shot</param>
            /// <param name="spinRate">the spin rate in revolutions per minute</param>
            /// <param name="spinAxis">the spin axis in degrees between the forward axis of the ball and its rotation axis in the vertical plane parallel to its travel path</param>
            /// <param name="putt">indicates whether the ball is on the green</param>
            public static Command LaunchBall(float ballSpeed, float launchAngle, float launchDirection, float spinRate, float spinAxis, bool putt)
            {
                Command cmd = new Command();
                cmd.Type = "ExternalControl";
                cmd.Method = "LaunchBall";
                // LaunchBall and UpdateLaunch send identical parameter lists; only the method name
                // differs.
                cmd.Parameters = new object[] { ballSpeed, launchAngle, launchDirection, spinRate, spinAxis, putt };
                return cmd;
            }

            /// <sumary>
            /// Sends OERT shot data to an External game.
            /// </sumary>
            /// <param name="dynamiclie">the dynamic lie in degrees</param>
            /// <param name="impactHeight">the impact height above the ground in meters</param>
            /// <param name="impactOffset">the impact offset from the center of the club&apos;s face in meters</param>
            public static Command OERTData(float dynamiclie, float impactHeight, float impactOffset)
            {
                Command cmd = new Command();
                cmd.Type = "ExternalControl";
                cmd.Method = "OERTData";
                cmd.Parameters = new object[] { dynamiclie, impactHeight, impactOffset };
                return cmd;
            }

            /// <sumary>
            /// Pauses or continues a human player.
            /// </sumary>
            /// <param name="externalPlayerID">the player's external identifier</param>
            /// <param name="pause">indicates whether to pause or continue the player</param>
            public static Command PausePlayer(string externalPlayerID, bool pause)
            {
                Command cmd = new Command();
                cmd.Type = "ExternalControl";
                cmd.Method = "PausePlayer";
                cmd.Parameters = new object[] { externalPlayerID, pause };
                return cmd;
            }

            /// <sumary>
            /// Picks up the current player's ball.
            /// </sumary>
            /// <param name="externalID">the player's external identifier</param>
            public static Command PlayerPickup(string externalID)
            {
                Command cmd = new Command();
                cmd.Type = "ExternalControl";
                cmd.Method = "PlayerPickup";
                cmd.Parameters = new object[] { externalID };
                return cmd;
            }

            /// <sumary>
            /// Plays the camera flyby.
            /// </sumary>
            public static Command PlayFlyBy()
            {
                Command cmd = new Command();
                cmd.Type = "ExternalControl";
                cmd.Method = "PlayFlyBy";
                cmd.Parameters = new object[] { };
                return cmd;
            }

            /// <sumary>
            /// Removes a human player from a game.
            /// </sumary>
            /// <param name="externalPlayerID">the player's external identifier</param>
            public static Command RemovePlayer(string externalPlayerID)
            {
                Command cmd = new Command();
                cmd.Type = "ExternalControl";
                cmd.Method = "RemovePlayer";
                cmd.Parameters = new object[] { externalPlayerID };
                return cmd;
            }

            /// <sumary>
            /// Replays a recorded external game.
            /// </sumary>
            public static Command ReplayGame()
            {
                Command cmd = new Command();
                cmd.Type = "ExternalControl";
                cmd.Method = "ReplayGame";
                cmd.Parameters = new object[] { };
                return cmd;
            }

            /// <sumary>
            /// Requests a retroactive mulligan.
            /// </sumary>
            /// <param name="externalID">the player's external identifier</param>
            public static Command RetroactiveMulligan(string externalID)
            {
                Command cmd = new Command();
                cmd.Type = "ExternalControl";
                cmd.Method = "RetroactiveMulligan";
                cmd.Parameters = new object[] { externalID };
                return cmd;
            }

            /// <sumary>
            /// Marks the game or session for external game active so Engine doesn&apos;t try to manage players.
            /// </sumary>
            /// <param name="active">indicates whether to consider the game active</param>
            public static Command SetActive(bool active)
            {
                Command cmd = new Command();
                cmd.Type = "ExternalControl";
                cmd.Method = "SetActive";
                cmd.Parameters = new object[] { active };
                return cmd;
            }

            /// <sumary>
            /// Tells the Engine state of the external connection to the Syvatro Player Station.
            /// </sumary>
            /// <param name="state">the connection state of the external connection to the Syvatro Player Station</param>
            public static Command SetConnectionState(TPSConnectionState state)
            {
                Command cmd = new Command();
                cmd.Type = "ExternalControl";
                cmd.Method = "SetConnectionState";
                cmd.Parameters = new object[] { state };
                // TPSConnectionState is sent as an integer enum value.
                return cmd;
            }

            /// <sumary>
            /// Sets a custom putt graphic for predictive puttt.
            /// </sumary>
            /// <param name="url">the URL from which the custom texture should be fetched</param>
            /// <param name="names">the names for each distance cutoff, in order (e.g. Short, Medium, Long)</param>
            /// <param name="distances">the distance cutoffs (e.g. {12.0, 48.0, Infinity})</param>
            public static Command SetCustomPuttTexture(string url, string[] names, float[] distances)
            {
                Command cmd = new Command();
                cmd.Type = "ExternalControl";
                cmd.Method = "SetCustomPuttTexture";
                // names and distances are separate arrays paired by index. A cutoff of
                // float.PositiveInfinity cannot be written as a standard JSON number; Json.NET
                // emits Infinity unless configured otherwise, so the receiver must accept that
                // token.
                cmd.Parameters = new object[] { url, names, distances };
                return cmd;
            }

            /// <sumary>
            /// Sets how many pixels to crop from the outer bounds of the rendered 3D world.
            /// </sumary>
            /// <param name="left">horizontal pixels to crop from the left</param>
            /// <param name="top">vertical pixels to crop from the top</param>
            /// <param name="right">horizontal pixels to crop from the right</param>
            /// <param name="bottom">vertical pixels to crop from the bottom</param>
            public static Command SetMargins(float left, float top, float right, float bottom)
            {
                Command cmd = new Command();
                cmd.Type = "ExternalControl";
                cmd.Method = "SetMargins";
                cmd.Parameters = new object[] { left, top, right, bottom };
                // Margins are floats in the order left, top, right, bottom, not the clockwise
                // order top, right, bottom, left.
                return cmd;
            }

            /// <sumary>
            /// Controls the visibility of Engine&apos;s built-in UI.
            /// </sumary>
            /// <param name="visible">indicates whether the built-in UI should be visible or not</param>
            public static Command SetUIVisibility(bool visible)
            {
                Command cmd = new Command();
                cmd.Type = "ExternalControl";
                cmd.Method = "SetUIVisibility";
                cmd.Parameters = new object[] { visible };
                return cmd;
            }

            /// <sumary>
            /// Shows the in-game clock from the built-in UI.
            /// setting a timelimit of 0 seconds will hide the clock.
            /// </sumary>
            /// <param name="timelimit">the number of seconds remaining in the round</param>
            public static Command ShowInGameClock(float timelimit)
            {
                Command cmd = new Command();
                cmd.Type = "ExternalControl";
                cmd.Method = "ShowInGameClock";
                cmd.Parameters = new object[] { timelimit };
                return cmd;
            }

            /// <sumary>
            /// Shows the in-game message from the built-in UI.
            /// </sumary>
            /// <param name="message">the message to show in-game</param>
            public static Command ShowInGameMessage(string message)
            {
                Command cmd = new Command();
                cmd.Type = "ExternalControl";
                cmd.Method = "ShowInGameMessage";
                cmd.Parameters = new object[] { message };
                return cmd;
            }

            /// <sumary>
            /// Toggles visibility of the touch screen keyboard.
            /// </sumary>
            /// <param name="show">indicates whether the touch screen should be shown or not</param>
            public static Command ToggleTouchKeyboard(bool show)
            {
                Command cmd = new Command();
                cmd.Type = "ExternalControl";
                cmd.Method = "ToggleTouchKeyboard";
                cmd.Parameters = new object[] { show };
                return cmd;
            }

            /// <sumary>
            /// Updates the launch from an external launch monitor of the current shot.
            /// </sumary>
            /// <param name="ballSpeed">the speed in meters per second</param>
            /// <param name="launchAngle">the angle in degrees above or below the horizontal plane at the start of the shot</param>
            /// <param name="launchDirection">the angle in degrees left or right of center for the horizontal path at the start of the shot</param>
            /// <param name="spinRate">the spin rate in revolutions per minute</param>
            /// <param name="spinAxis">the spin axis in degrees between the forward axis of the ball and its rotation axis in the vertical plane parallel to its travel path</param>
            /// <param name="putt">indicates whether the ball is on the green</param>
            public static Command UpdateLaunch(float ballSpeed, float launchAngle, float launchDirection, float spinRate, float spinAxis, bool putt)
            {
                Command cmd = new Command();
                cmd.Type = "ExternalControl";
                cmd.Method = "UpdateLaunch";
                cmd.Parameters = new object[] { ballSpeed, launchAngle, launchDirection, spinRate, spinAxis, putt };
                return cmd;
            }

            /// <sumary>
            /// Subscribes to the event.
            /// </sumary>
            /// <param name="event">the event name</param>
            public static Command Subscribe(string @event = "")
            {
                Command cmd = new Command();
                cmd.Type = "ExternalControl";
                cmd.Method = "Subscribe";
                cmd.Parameters = new object[] { @event };
                return cmd;
            }

        }
        /// <sumary>
        /// Contains static functions for <see cref="HttpClient" />.
        /// </sumary>
        public static class HttpClient
        {
            /// <sumary>
            /// Sets the address property.
            /// </sumary>
            public static Command SetAddress(string value)
            {
                Command cmd = new Command();
                cmd.Type = "HttpClient";
                cmd.Method = "SetVar";
                // The property name "address" is shared with WebSocketClient.SetAddress. Only Type
                // decides which component gets it.
                cmd.Parameters = new object[] { "address", value };
                return cmd;
            }

            /// <sumary>
            /// Sets the debugLevel setting.
            /// </sumary>
            public static Command SetDebugLevel(DebugLevel value)
            {
                Command cmd = new Command();
                cmd.Type = "HttpClient";
                cmd.Method = "SetVar";
                cmd.Parameters = new object[] { "debugLevel", value };
                return cmd;
            }

            /// <sumary>
            /// Closes all connections and cancels any pending requests.
            /// </sumary>
            /// <param name="shutdown">a flag that indicates shutdown</param>
            public static Command Close(bool shutdown)
            {
                Command cmd = new Command();
                cmd.Type = "HttpClient";
                cmd.Method = "Close";
                cmd.Parameters = new object[] { shutdown };
                return cmd;
            }

            /// <sumary>
            /// Creates an HTTP client pointing to an address.
            /// </sumary>
            public static Command Connect(string address)
            {
                Command cmd = new Command();
                cmd.Type = "HttpClient";
                cmd.Method = "Connect";
                cmd.Parameters = new object[] { address };
                return cmd;
            }

        }
        /// <sumary>
        /// Contains static functions for <see cref="HttpServer" />.
        /// </sumary>
        public static class HttpServer
        {
            /// <sumary>
            /// Sets the debugLevel setting.
            /// </sumary>
            public static Command SetDebugLevel(DebugLevel value)
            {
                Command cmd = new Command();
                cmd.Type = "HttpServer";
                cmd.Method = "SetVar";
                cmd.Parameters = new object[] { "debugLevel", value };
                return cmd;
            }

            /// <sumary>
            /// Closes all connections.
            /// </sumary>
            /// <param name="shutdown">a flag that indicates shutdown</param>
            public static Command Close(bool shutdown)
            {
                Command cmd = new Command();
                cmd.Type = "HttpServer";
                cmd.Method = "Close";
                cmd.Parameters = new object[] { shutdown };
                return cmd;
            }

            /// <sumary>
            /// Sets the port and protocol.
            /// </sumary>
            /// <param name="port">the port to listen on</param>
            public static Command SetPort(int port)
            {
                Command cmd = new Command();
                cmd.Type = "HttpServer";
                cmd.Method = "SetPort";
                cmd.Parameters = new object[] { port };
                return cmd;
            }

            /// <sumary>
            /// Sets the port and protocol.
            /// </sumary>
            /// <param name="port">the port to listen on</param>
            /// <param name="protocol">the protocol: http or https</param>
            public static Command SetPortWithProtocol(int port, string protocol)
            {
                Command cmd = new Command();
                cmd.Type = "HttpServer";
                cmd.Method = "SetPortWithProtocol";
                cmd.Parameters = new object[] { port, protocol };
                // protocol is not validated here; it is forwarded as given.
                return cmd;
            }

        }
        /// <sumary>
        /// Contains static functions for <see cref="RenderStation" />.
        /// </sumary>
        public static class RenderStation
        {
            /// <sumary>
            /// Sets the colorCompression property.
            /// </sumary>
            public static Command SetColorCompression(int value)
            {
                Command cmd = new Command();
                cmd.Type = "RenderStation";
                cmd.Method = "SetVar";
                cmd.Parameters = new object[] { "colorCompression", value };
                return cmd;
            }

            /// <sumary>
            /// Sets the depthCompression property.
            /// </sumary>
            public static Command SetDepthCompression(int value)
            {
                Command cmd = new Command();
                cmd.Type = "RenderStation";
                cmd.Method = "SetVar";
                cmd.Parameters = new object[] { "depthCompression", value };
                return cmd;
            }

            /// <sumary>
            /// Sets the maxColor property.
            /// </sumary>
            public static Command SetMaxColor(object value)
            {
                Command cmd = new Command();
                cmd.Type = "RenderStation";
                cmd.Method = "SetVar";
                cmd.Parameters = new object[] { "maxColor", value };
                return cmd;
            }

            /// <sumary>
            /// Sets the maxDepth property.
            /// </sumary>
            public static Command SetMaxDepth(object value)
            {
                Command cmd = new Command();
                cmd.Type = "RenderStation";
                cmd.Method = "SetVar";
                cmd.Parameters = new object[] { "maxDepth", value };
                return cmd;
            }

            /// <sumary>
            /// Benchmarks a buffered camera.
            /// </sumary>
            /// <param name="frames">the number of frames to capture</param>
            /// <param name="fps">the frame rate of capture in frames per second</param>
            /// <param name="width">the width of the image in pixels</param>
            /// <param name="height">the height of the image in pixels</param>
            /// <param name="depthWidth">the width of the depth image in pixels</param>
            /// <param name="depthHeight">the height of the depth image in pixels</param>
            /// <param name="position">a vector of the world position</param>
            /// <param name="rotation">the camera's rotation</param>
            /// <param name="renderingPath">the rendering path</param>
            /// <param name="hdr">a flag to indicate HDR is desired</param>
            /// <param name="light">a flag to indicate light is desired</param>
            /// <param name="post">a flag to indicate post processing is desired</param>
            /// <param name="fog">a flag to indicate fog is desired</param>
            /// <param name="colorComrpession">the image compression level 0 to 100</param>
            /// <param name="depthCompression">the image compression level 0 to 100</param>
            public static Command BufferBenchAsync(int frames, float fps, int width, int height, int depthWidth, int depthHeight, Vector3 position, Quaternion rotation, RenderingPath renderingPath, bool hdr, bool light, PostProcess post, bool fog, int colorComrpession, int depthCompression)
            {
                Command cmd = new Command();
                cmd.Type = "RenderStation";
                cmd.Method = "BufferBenchAsync";
                // Fifteen positions, in which the color and depth sizes and the two compression
                // levels form adjacent same-typed pairs.
                cmd.Parameters = new object[] { frames, fps, width, height, depthWidth, depthHeight, position, rotation, renderingPath, hdr, light, post, fog, colorComrpession, depthCompression };
                return cmd;
            }

            /// <sumary>
            /// Captures an image.
            /// </sumary>
            /// <param name="path">the save path</param>
            /// <param name="position">a vector of the world position before stage transformation</param>
            /// <param name="target">a vector of the world target before stage transformation</param>
            /// <param name="up">the relative up direction</param>
            public static Command Capture(string path, Vector3 position, Vector3 target, Vector3 up)
            {
                Command cmd = new Command();
                cmd.Type = "RenderStation";
                cmd.Method = "Capture";
                // The four Capture overloads send 4, 9, 10 and 11 parameters under the same method
                // name, and the receiver distinguishes them only by count.
                cmd.Parameters = new object[] { path, position, target, up };
                return cmd;
            }

            /// <sumary>
            /// Sets up the camera environment.
            /// </sumary>
            /// <param name="position">a vector of the world position before stage transformation</param>
            /// <param name="euler">a vector of the degrees</param>
            /// <param name="width">the width of the image in pixels</param>
            /// <param name="height">the height of the image in pixels</param>
            /// <param name="renderingPath">the rendering path</param>
            /// <param name="hdr">a flag to indicate HDR is desired</param>
            /// <param name="light">a flag to indicate light is desired</param>
            /// <param name="post">a flag to indicate post processing is desired</param>
            /// <param name="fog">a flag to indicate fog is desired</param>
            public static Command Capture(Vector3 position, Vector3 euler, int width, int height, RenderingPath renderingPath, bool hdr, bool light, PostProcess post, bool fog)
            {
                Command cmd = new Command();
                cmd.Type = "RenderStation";
                cmd.Method = "Capture";
                // This 9-parameter Capture takes euler angles instead of target and up. Only its
                // count marks it as this variant.
                cmd.Parameters = new object[] { position, euler, width, height, renderingPath, hdr, light, post, fog };
                return cmd;
            }

            /// <sumary>
            /// Gets the requested view.
            /// </sumary>
            /// <param name="position">a vector of the world position before stage transformation</param>
            /// <param name="target">a vector of the world target before stage transformation</param>
            /// <param name="up">the relative up direction</param>
            /// <param name="width">the width of the image in pixels</param>
            /// <param name="height">the height of the image in pixels</param>
            /// <param name="renderingPath">the rendering path</param>
            /// <param name="hdr">a flag to indicate HDR is desired</param>
            /// <param name="light">a flag to indicate light is desired</param>
            /// <param name="post">a flag to indicate post processing is desired</param>
            /// <param name="fog">a flag to indicate fog is desired</param>
            public static Command Capture(Vector3 position, Vector3 target, Vector3 up, int width, int height, RenderingPath renderingPath, bool hdr, bool light, PostProcess post, bool fog)
            {
                Command cmd = new Command();
                cmd.Type = "RenderStation";
                cmd.Method = "Capture";
                // This 10-parameter Capture is the 11-parameter obsolete one without its leading
                // path.
                cmd.Parameters = new object[] { position, target, up, width, height, renderingPath, hdr, light, post, fog };
                return cmd;
            }

            /// <sumary>
            /// Captures a depth and color image for a view.
            /// </sumary>
            /// <param name="path">the save path</param>
            /// <param name="position">a vector of the world position before stage transformation</param>
            /// <param name="target">a vector of the world target before stage transformation</param>
            /// <param name="up">the relative up direction</param>
            /// <param name="width">the width of the image in pixels</param>
            /// <param name="height">the height of the image in pixels</param>
            /// <param name="renderingPath">the rendering path</param>
            /// <param name="hdr">a flag to indicate HDR is desired</param>
            /// <param name="light">a flag to indicate light is desired</param>
            /// <param name="post">a flag to indicate post processing is desired</param>
            /// <param name="fog">a flag to indicate fog is desired</param>
            [Obsolete("Use the CaptureRenderFileType command with the different rendering path options (Color, Depth, and Depth32).")]
            public static Command Capture(string path, Vector3 position, Vector3 target, Vector3 up, int width, int height, RenderingPath renderingPath, bool hdr, bool light, PostProcess post, bool fog)
            {
                Command cmd = new Command();
                cmd.Type = "RenderStation";
                cmd.Method = "Capture";
                cmd.Parameters = new object[] { path, position, target, up, width, height, renderingPath, hdr, light, post, fog };
                return cmd;
            }

            /// <sumary>
            /// Benchmarks the frame rate.
            /// </sumary>
            /// <param name="time">the number of seconds to benchmark</param>
            /// <param name="samples">the max number of render iterations</param>
            public static Command FpsBenchAsync(float time, int samples)
            {
                Command cmd = new Command();
                cmd.Type = "RenderStation";
                cmd.Method = "FpsBenchAsync";
                cmd.Parameters = new object[] { time, samples };
                return cmd;
            }

            /// <sumary>
            /// Gets the requested screen view as raw world data.
            /// </sumary>
            /// <param name="texture">the base64 texture</param>
            /// <param name="width">the texture width in pixels</param>
            /// <param name="height">the texture height in pixels</param>
            /// <param name="position">a vector of the world position in meters before stage transformation</param>
            /// <param name="rotation">the camera&apos;s rotation</param>
            /// <param name="renderingPath">the rendering path</param>
            /// <param name="hdr">a flag to indicate HDR is desired</param>
            /// <param name="light">a flag to indicate light is desired</param>
            /// <param name="post">a flag to indicate post processing is desired</param>
            /// <param name="fog">a flag to indicate fog is desired</param>
            /// <param name="compression">the image compression level 0 to 100</param>
            public static Command GetScreenAsync(object texture, int width, int height, Vector3 position, Quaternion rotation, RenderingPath renderingPath, bool hdr, bool light, PostProcess post, bool fog, int compression)
            {
                Command cmd = new Command();
                cmd.Type = "RenderStation";
                cmd.Method = "GetScreenAsync";
                // texture is typed object, and its JSON form depends on the runtime type; a byte[]
                // would be written as base64.
                cmd.Parameters = new object[] { texture, width, height, position, rotation, renderingPath, hdr, light, post, fog, compression };
                return cmd;
            }

            /// <sumary>
            /// Captures an image set for a flyby video.
            /// </sumary>
            /// <param name="folder">the folder to save the files in</param>
            /// <param name="holeIndex">the hole to use</param>
            /// <param name="bitrate">the bitrate to use</param>
            public static Command RecordFlyBy(string folder, int holeIndex, int bitrate)
            {
                Command cmd = new Command();
                cmd.Type = "RenderStation";
                cmd.Method = "RecordFlyBy";
                cmd.Parameters = new object[] { folder, holeIndex, bitrate };
                return cmd;
            }

            /// <sumary>
            /// Captures an image set around the tee.
            /// </sumary>
            /// <param name="folder">the folder to save the files in</param>
            /// <param name="type">the type of camera to use</param>
            public static Command RenderCameras(string folder, RenderCameraType type)
            {
                Command cmd = new Command();
                cmd.Type = "RenderStation";
                cmd.Method = "RenderCameras";
                cmd.Parameters = new object[] { folder, type };
                return cmd;
            }

            /// <sumary>
            /// Benchmarks a screen camera.
            /// </sumary>
            /// <param name="frames">the number of frames to capture</param>
            /// <param name="fps">the frame rate of capture in frames per second</param>
            /// <param name="width">the width of the image in pixels</param>
            /// <param name="height">the height of the image in pixels</param>
            /// <param name="position">a vector of the world position</param>
            /// <param name="rotation">the camera's rotation</param>
            /// <param name="renderingPath">the rendering path</param>
            /// <param name="hdr">a flag to indicate HDR is desired</param>
            /// <param name="light">a flag to indicate light is desired</param>
            /// <param name="post">a flag to indicate post processing is desired</param>
            /// <param name="fog">a flag to indicate fog is desired</param>
            /// <param name="compression">the image compression level 0 to 100</param>
            public static Command ScreenBenchAsync(int frames, float fps, int width, int height, Vector3 position, Quaternion rotation, RenderingPath renderingPath, bool hdr, bool light, PostProcess post, bool fog, int compression)
            {
                Command cmd = new Command();
                cmd.Type = "RenderStation";
                cmd.Method = "ScreenBenchAsync";
                cmd.Parameters = new object[] { frames, fps, width, height, position, rotation, renderingPath, hdr, light, post, fog, compression };
                return cmd;
            }

            /// <sumary>
            /// Sets up the camera environment.
            /// </sumary>
            /// <param name="path">the rendering path</param>
            /// <param name="hdr">a flag to indicate HDR is desired</param>
            /// <param name="light">a flag to indicate light is desired</param>
            /// <param name="post">a flag to indicate post processing is desired</param>
            /// <param name="fog">a flag to indicate fog is desired</param>
            public static Command SetCameraEnvironment(RenderingPath path, bool hdr, bool light, PostProcess post, bool fog)
            {
                Command cmd = new Command();
                cmd.Type = "RenderStation";
                cmd.Method = "SetCameraEnvironment";
                cmd.Parameters = new object[] { path, hdr, light, post, fog };
                return cmd;
            }

            /// <sumary>
            /// Sets the camera&apos;s near and far clip planes.
            /// </sumary>
            /// <param name="near">the near clip plane in meters</param>
            /// <param name="far">the far clip plane in meters</param>
            public static Command SetClipPlanes(float near, float far)
            {
                Command cmd = new Command();
                cmd.Type = "RenderStation";
                cmd.Method = "SetClipPlanes";
                cmd.Parameters = new object[] { near, far };
                return cmd;
            }

            /// <sumary>
            /// Set the camera&apos;s field of view angle.
            /// </sumary>
            /// <param name="angle">the horizontal angle of view in degrees</param>
            public static Command SetFieldOfView(float angle)
            {
                Command cmd = new Command();
                cmd.Type = "RenderStation";
                cmd.Method = "SetFieldOfView";
                cmd.Parameters = new object[] { angle };
                return cmd;
            }

            /// <sumary>
            /// Sets the image compression level.
            /// </sumary>
            /// <param name="color">the color image compression level 0 to 100</param>
            /// <param name="depth">the depth image compression level 0 to 100</param>
            public static Command SetImageCompression(int color, int depth)
            {
                Command cmd = new Command();
                cmd.Type = "RenderStation";
                cmd.Method = "SetImageCompression";
                cmd.Parameters = new object[] { color, depth };
                return cmd;
            }

            /// <sumary>
            /// Sets the maximum frame rate.
            /// </sumary>
            /// <param name="frameRate">the maximum frame rate in frames per second</param>
            public static Command SetMaxFrameRate(int frameRate)
            {
                Command cmd = new Command();
                cmd.Type = "RenderStation";
                cmd.Method = "SetMaxFrameRate";
                cmd.Parameters = new object[] { frameRate };
                return cmd;
            }

            /// <sumary>
            /// Sets the utility quality settings.
            /// </sumary>
            /// <param name="shadowDistance">the shadow distance in meters</param>
            /// <param name="lodBias">the LOD bias</param>
            /// <param name="maximumLODLevel">the max LOD level</param>
            public static Command SetQualitySettings(float shadowDistance, float lodBias, int maximumLODLevel)
            {
                Command cmd = new Command();
                cmd.Type = "RenderStation";
                cmd.Method = "SetQualitySettings";
                cmd.Parameters = new object[] { shadowDistance, lodBias, maximumLODLevel };
                return cmd;
            }

            /// <sumary>
            /// Sets the camera&apos;s shadow distance.
            /// </sumary>
            /// <param name="distance">the max shadow distance in meters</param>
            public static Command SetShadowDistance(float distance)
            {
                Command cmd = new Command();
                cmd.Type = "RenderStation";
                cmd.Method = "SetShadowDistance";
                cmd.Parameters = new object[] { distance };
                return cmd;
            }

            /// <sumary>
            /// Sets the staging camera position.
            /// </sumary>
            /// <param name="position">a vector of the world position in meters before stage transformation</param>
            /// <param name="euler">a vector of the degrees</param>
            public static Command Stage(Vector3 position, Vector3 euler)
            {
                Command cmd = new Command();
                cmd.Type = "RenderStation";
                cmd.Method = "Stage";
                // The two Stage overloads send 2 and 3 parameters, the euler form versus the
                // target-and-up form.
                cmd.Parameters = new object[] { position, euler };
                return cmd;
            }

            /// <sumary>
            /// Sets the staging camera position.
            /// </sumary>
            /// <param name="position">a vector of the world position in meters before stage transformation</param>
            /// <param name="target">a vector of the world target in meters three staging is applied</param>
            /// <param name="up">the relative up direction</param>
            public static Command Stage(Vector3 position, Vector3 target, Vector3 up)
            {
                Command cmd = new Command();
                cmd.Type = "RenderStation";
                cmd.Method = "Stage";
                cmd.Parameters = new object[] { position, target, up };
                return cmd;
            }

            /// <sumary>
            /// Unloads the Host's Course.
            /// </sumary>
            public static Command UnloadCourseAsync()
            {
                Command cmd = new Command();
                cmd.Type = "RenderStation";
                cmd.Method = "UnloadCourseAsync";
                cmd.Parameters = new object[] { };
                return cmd;
            }

        }
        /// <sumary>
        /// Contains static functions for <see cref="Reporting" />.
        /// </sumary>
        public static class Reporting
        {
            public static class EventArg
            {
                /// <summary>
                /// Event payload classes. Their property names become camel-case JSON keys, so
                /// renaming a property changes the key that is read or written.
                /// </summary>
                public class OnAimPlayer
                {
                    /// <sumary>
                    /// the competitor's external identifier
                    /// </sumary>
                    public string ExternalPlayerID { get; set; }
                }

                public class OnBallEvent
                {
                    /// <sumary>
                    /// the shot's unique identifier
                    /// </sumary>
                    public string Id { get; set; }
                    /// <sumary>
                    /// the BallEvent enum
                    /// </sumary>
                    public BallEvent BallEvent { get; set; }
                    /// <sumary>
                    /// the time of the shot or predictive simulation in seconds
                    /// </sumary>
                    public float Time { get; set; }
                }

                public class OnChallengeShotResult
                {
                    /// <sumary>
                    /// the player's name
                    /// </sumary>
                    public string PlayerName { get; set; }
                    /// <sumary>
                    /// the competitor's external identifier
                    /// </sumary>
                    public string ExternalPlayerID { get; set; }
                    /// <sumary>
                    /// the game's external identifier
                    /// </sumary>
                    public string ExternalGameID { get; set; }
                    /// <sumary>
                    /// the course name
                    /// </sumary>
                    public string Course { get; set; }
                    /// <sumary>
                    /// the (one based) hole number
                    /// </sumary>
                    public int Hole { get; set; }
                    /// <sumary>
                    /// the lie where the ball ended up: rough, turf, bunker, fairway, green, hole
                    /// </sumary>
                    public Surface Lie { get; set; }
                    /// <sumary>
                    /// the actual honest score based on Hole and Lie
                    /// </sumary>
                    public float GrossScore { get; set; }
                    /// <sumary>
                    /// the adjusted score based on Hole, Lie and calculated target
                    /// </sumary>
                    public float NetScore { get; set; }
                }

                public class OnClubSelection
                {
                    /// <sumary>
                    /// the player's name
                    /// </sumary>
                    public string PlayerName { get; set; }
                    /// <sumary>
                    /// the competitor's external identifier
                    /// </sumary>
                    public string ExternalPlayerID { get; set; }
                    /// <sumary>
                    /// the club selected: putter, wedge, short iron, mid iron, long iron, fairway, driver
                    /// </sumary>
                    public Club Club { get; set; }
                }

                /// <summary>
                /// The default bool is false, so a payload without these keys deserializes as not
                /// complete and no replay.
                /// </summary>
                public class OnEndGame
                {
                    /// <sumary>
                    /// the status of the game if finished or not
                    /// </sumary>
                    public bool Complete { get; set; }
                    /// <sumary>
                    /// the status of the flyby series if it will play on if all games are complete
                    /// </sumary>
                    public bool Replay { get; set; }
                }

                public class OnFinishedHole
                {
                    /// <sumary>
                    /// the game's external identifier
                    /// </sumary>
                    public string ExternalGameID { get; set; }
                    /// <sumary>
                    /// the hole that finished
                    /// </sumary>
                    public int ActiveHoleID { get; set; }
                }

                public class OnGimme
                {
                    /// <sumary>
                    /// the player's name
                    /// </sumary>
                    public string PlayerName { get; set; }
                    /// <sumary>
                    /// the competitor's external identifier
                    /// </sumary>
                    public string ExternalPlayerID { get; set; }
                }

                public class OnGraphicsEvent
                {
                    /// <sumary>
                    /// the saturation in [0,1]
                    /// </sumary>
                    public float Saturation { get; set; }
                    /// <sumary>
                    /// the contrast in [0,1]
                    /// </sumary>
                    public float Contrast { get; set; }
                    /// <sumary>
                    /// the brightness in [0,1]
                    /// </sumary>
                    public float Brightness { get; set; }
                }

                public class OnMulligan
                {
                    /// <sumary>
                    /// the player's name
                    /// </sumary>
                    public string PlayerName { get; set; }
                    /// <sumary>
                    /// the competitor's external identifier
                    /// </sumary>
                    public string ExternalPlayerID { get; set; }
                }

                /// <summary>
                /// Nested RecordedRound is serialized by its own members under the same naming
                /// rules.
                /// </summary>
                public class OnRecordedRound
                {
                    /// <sumary>
                    /// the recorded round object.
                    /// </sumary>
                    public RecordedRound RecordedRound { get; set; }
                }

                /// <summary>
                /// Scores and NetScores are per-hole arrays indexed by hole. PointsMoney holds
                /// points and money in one array.
                /// </summary>
                public class OnReportScorecard
                {
                    /// <sumary>
                    /// the player's name
                    /// </sumary>
                    public string PlayerName { get; set; }
                    /// <sumary>
                    /// the game identifier
                    /// </sumary>
                    public string Id { get; set; }
                    /// <sumary>
                    /// the player's team name
                    /// </sumary>
                    public string Team { get; set; }
                    /// <sumary>
                    /// the player's handicap index
                    /// </sumary>
                    public float PlayerHandicapIndex { get; set; }
                    /// <sumary>
                    /// the player's handicap based on the slope and rating
                    /// </sumary>
                    public int PlayerHandicap { get; set; }
                    /// <sumary>
                    /// the player's ball handicap based on the low handicap (delta)
                    /// </sumary>
                    public int BallHandicap { get; set; }
                    /// <sumary>
                    /// the tee marker name
                    /// </sumary>
                    public string Tee { get; set; }
                    /// <sumary>
                    /// the game's external identifier
                    /// </sumary>
                    public string ExternalGameID { get; set; }
                    /// <sumary>
                    /// the competitor's external identifier
                    /// </sumary>
                    public string ExternalPlayerID { get; set; }
                    /// <sumary>
                    /// the total score
                    /// </sumary>
                    public float Score { get; set; }
                    /// <sumary>
                    /// the total of points and money where points often equal the score and money needs additional stake and payout settings
                    /// </sumary>
                    public float[] PointsMoney { get; set; }
                    /// <sumary>
                    /// the score per hole
                    /// </sumary>
                    public float[] Scores { get; set; }
                    /// <sumary>
                    /// the net score per hole
                    /// </sumary>
                    public float[] NetScores { get; set; }
                }

                /// <summary>
                /// The per-hole arrays Yardages, StrokeIndex, Pars and Handicaps line up by hole
                /// index.
                /// </summary>
                public class OnReportScorecardHeader
                {
                    /// <sumary>
                    /// the player's name
                    /// </sumary>
                    public string PlayerName { get; set; }
                    /// <sumary>
                    /// the game identifier
                    /// </sumary>
                    public string Id { get; set; }
                    /// <sumary>
                    /// the score method: stroke or scramble
                    /// </sumary>
                    public string ScoreMethod { get; set; }
                    /// <sumary>
                    /// the ball type: white or orange
                    /// </sumary>
                    public string BallType { get; set; }
                    /// <sumary>
                    /// the game's external identifier
                    /// </sumary>
                    public string ExternalGameID { get; set; }
                    /// <sumary>
                    /// the competitor's external identifier
                    /// </sumary>
                    public string ExternalPlayerID { get; set; }
                    /// <sumary>
                    /// the yardages by hole
                    /// </sumary>
                    public int[] Yardages { get; set; }
                    /// <sumary>
                    /// the stroke index by hole
                    /// </sumary>
                    public int[] StrokeIndex { get; set; }
                    /// <sumary>
                    /// the par by hole
                    /// </sumary>
                    public int[] Pars { get; set; }
                    /// <sumary>
                    /// the calculated handicaps by hole
                    /// </sumary>
                    public int[] Handicaps { get; set; }
                }

                /// <summary>
                /// StartingLie is a string here, while OnChallengeShotResult uses the Surface enum
                /// for lie.
                /// </summary>
                public class OnPlayShot
                {
                    /// <sumary>
                    /// the competitor's external identifier
                    /// </sumary>
                    public string ExternalPlayerID { get; set; }
                    /// <sumary>
                    /// the lie at the start of the the shot
                    /// </sumary>
                    public string StartingLie { get; set; }
                    /// <sumary>
                    /// the speed in meters per second
                    /// </sumary>
                    public float BallSpeed { get; set; }
                    /// <sumary>
                    /// the angle in degrees above or below the horizontal plane at the start of the shot
                    /// </sumary>
                    public float LaunchAngle { get; set; }
                    /// <sumary>
                    /// the angle in degrees left or right of center for the horizontal path at the start of the shot
                    /// </sumary>
                    public float LaunchDirection { get; set; }
                    /// <sumary>
                    /// the spin axis in degrees between the forward axis of the ball and its rotation axis in the vertical plane parallel to its travel path
                    /// </sumary>
                    public float SpinAxis { get; set; }
                    /// <sumary>
                    /// the spin rate in revolutions per minute
                    /// </sumary>
                    public float SpinRate { get; set; }
                    /// <sumary>
                    /// the starting position in world meters before stage transform
                    /// </sumary>
                    public Vector3 StartingPosition { get; set; }
                }

                public class OnReplayShot
                {
                    /// <sumary>
                    /// the competitor's external identifier
                    /// </sumary>
                    public string ExternalPlayerID { get; set; }
                    /// <sumary>
                    /// the starting lie; fairway, rough, green...
                    /// </sumary>
                    public string StartingLie { get; set; }
                    /// <sumary>
                    /// the speed in meters per second
                    /// </sumary>
                    public float BallSpeed { get; set; }
                    /// <sumary>
                    /// the angle in degrees above or below the horizontal plane at the start of the shot
                    /// </sumary>
                    public float LaunchAngle { get; set; }
                    /// <sumary>
                    /// the angle in degrees left or right of center for the horizontal path at the start of the shot
                    /// </sumary>
                    public float LaunchDirection { get; set; }
                    /// <sumary>
                    /// the spin axis in degrees between the forward axis of the ball and its rotation axis in the vertical plane parallel to its travel path
                    /// </sumary>
                    public float SpinAxis { get; set; }
                    /// <sumary>
                    /// the spin rate in revolutions per minute
                    /// </sumary>
                    public float SpinRate { get; set; }
                }

                /// <summary>
                /// Games is an array of per-game states. Version is a string, not System.Version.
                /// </summary>
                public class OnSaveGame
                {
                    /// <sumary>
                    /// the save game object version
                    /// </sumary>
                    public string Version { get; set; }
                    /// <sumary>
                    /// the host entities
                    /// </sumary>
                    public SaveGameEntity Host { get; set; }
                    /// <sumary>
                    /// the live game settings
                    /// </sumary>
                    public SaveGameState[] Games { get; set; }
                }

                public class OnSetPlayer
                {
                    /// <sumary>
                    /// the competitor's external identifier
                    /// </sumary>
                    public string ExternalPlayerID { get; set; }
                }

                public class OnStartHole
                {
                    /// <sumary>
                    /// the game's external identifier
                    /// </sumary>
                    public string ExternalGameID { get; set; }
                    /// <sumary>
                    /// the hole that finished
                    /// </sumary>
                    public int ActiveHoleID { get; set; }
                }

                public class OnStopShot
                {
                    /// <sumary>
                    /// the competitor's external identifier
                    /// </sumary>
                    public string ExternalPlayerID { get; set; }
                    /// <sumary>
                    /// the starting lie; fairway, rough, green...
                    /// </sumary>
                    public string StartingLie { get; set; }
                    /// <sumary>
                    /// the finish lie; fairway, rough, green...
                    /// </sumary>
                    public string FinishingLie { get; set; }
                    /// <sumary>
                    /// the starting position in world meters before staging transform
                    /// </sumary>
                    public Vector3 StartingPosition { get; set; }
                    /// <sumary>
                    /// the finish position in world meters before staging transform
                    /// </sumary>
                    public Vector3 FinishingPosition { get; set; }
                    /// <sumary>
                    /// the approximate angle of the ball about the vertical axis on the final third of the ball flight path in degrees
                    /// </sumary>
                    public float LandingAngle { get; set; }
                    /// <sumary>
                    /// the horizontal distance traveled in meters from the starting position to the landing position
                    /// </sumary>
                    public float Carry { get; set; }
                    /// <sumary>
                    /// the horizontal distance traveled in meters from the starting position to the last position
                    /// </sumary>
                    public float Total { get; set; }
                    /// <sumary>
                    /// the horizontal offset in meters from a straight vertical plane of the starting to to final position
                    /// </sumary>
                    public float Curve { get; set; }
                    /// <sumary>
                    /// the horizontal offset in meters from a straight vertical plane of the starting to final position
                    /// </sumary>
                    public float Side { get; set; }
                    /// <sumary>
                    /// the horizontal offset in meters from a straight vertical plane of the starting to final position
                    /// </sumary>
                    public float SideTotal { get; set; }
                    /// <sumary>
                    /// the spin axis in degrees between the forward axis of the ball and its rotation axis in the vertical plane parallel to its travel path
                    /// </sumary>
                    public float SpinAxis { get; set; }
                }
            }

            /// <sumary>
           /// Contains events for <see cref="Reporting" />.
            /// To subscribe activate one or all of these events.
            /// </sumary>
            public static class Event
            {
                /// <summary>
                /// These values are the names passed to Reporting.Subscribe. Each equals the
                /// matching EventArg class name, so keep the two in step when adding an event.
                /// </summary>
                public const string OnAimPlayer = "OnAimPlayer";
                public const string OnBallEvent = "OnBallEvent";
                public const string OnChallengeShotResult = "OnChallengeShotResult";
                public const string OnClubSelection = "OnClubSelection";
                public const string OnEndGame = "OnEndGame";
                public const string OnFinishedHole = "OnFinishedHole";
                public const string OnGimme = "OnGimme";
                public const string OnGraphicsEvent = "OnGraphicsEvent";
                public const string OnMulligan = "OnMulligan";
                public const string OnPlayShot = "OnPlayShot";
                public const string OnRecordedRound = "OnRecordedRound";
                public const string OnReplayShot = "OnReplayShot";
                public const string OnReportScorecard = "OnReportScorecard";
                public const string OnReportScorecardHeader = "OnReportScorecardHeader";
                public const string OnSaveGame = "OnSaveGame";
                public const string OnSetPlayer = "OnSetPlayer";
                public const string OnStartHole = "OnStartHole";
                public const string OnStopShot = "OnStopShot";
            }


            /// <sumary>
            /// Reports a ball's path simulation animation event.
            /// </sumary>
            /// <param name="id">the shot's unique identifier</param>
            /// <param name="ballEvent">the simulation's simulation BallEvent</param>
            /// <param name="time">the simulation's animated time in seconds</param>
            public static Command ReportBallEvent(string id, BallEvent ballEvent, float time)
            {
                Command cmd = new Command();
                cmd.Type = "Reporting";
                cmd.Method = "ReportBallEvent";
                // BallEvent is sent as an integer enum value.
                cmd.Parameters = new object[] { id, ballEvent, time };
                return cmd;
            }

            /// <sumary>
            /// Reports an adjustment to graphics settings.
            /// </sumary>
            /// <param name="saturation">the saturation adjustment in [0,1]</param>
            /// <param name="contrast">the contrast adjustment in [0,1]</param>
            /// <param name="brightness">the brightness adjustment in [0,1]</param>
            public static Command ReportGraphicsSettings(float saturation, float contrast, float brightness)
            {
                Command cmd = new Command();
                cmd.Type = "Reporting";
                cmd.Method = "ReportGraphicsSettings";
                cmd.Parameters = new object[] { saturation, contrast, brightness };
                return cmd;
            }

            /// <sumary>
            /// Reports the leaderboard in a similar format than the classic OnScorecard event.
            /// This is a computed collection ranked in order of finishing games event if concurrent at the time of reporting.
            /// The data is similar to the scorecard except pars, handicaps, yardages and stroke indexes are not repeated for each report.
            /// </sumary>
            public static Command ReportLeaderboard()
            {
                Command cmd = new Command();
                cmd.Type = "Reporting";
                cmd.Method = "ReportLeaderboard";
                cmd.Parameters = new object[] { };
                return cmd;
            }

            /// <sumary>
            /// Reports the statistics in a similar format than the OnScorecard event.
            /// This is a collection of games event if concurrent at the time of reporting.
            /// The data is the same as the scorecard except pars, handicaps, yardages and stroke indexes are not repeated for each report.
            /// </sumary>
            public static Command ReportStatistics()
            {
                Command cmd = new Command();
                cmd.Type = "Reporting";
                cmd.Method = "ReportStatistics";
                cmd.Parameters = new object[] { };
                return cmd;
            }

            /// <sumary>
            /// Subscribes to the event.
            /// </sumary>
            /// <param name="event">the event name</param>
            public static Command Subscribe(string @event = "")
            {
                Command cmd = new Command();
                cmd.Type = "Reporting";
                cmd.Method = "Subscribe";
                cmd.Parameters = new object[] { @event };
                return cmd;
            }

        }
        /// <sumary>
        /// Contains static functions for <see cref="TourSyvatro" />.
        /// </sumary>
        public static class TourSyvatro
        {
            /// <sumary>
            /// Sets the debugLevel setting.
            /// </sumary>
            public static Command SetDebugLevel(DebugLevel value)
            {
                Command cmd = new Command();
                cmd.Type = "TourSyvatro";
                cmd.Method = "SetVar";
                cmd.Parameters = new object[] { "debugLevel", value };
                return cmd;
            }

            /// <sumary>
            /// Closes all connections.
            /// </sumary>
            /// <param name="shutdown">a flag that indicates shutdown</param>
            public static Command Close(bool shutdown)
            {
                Command cmd = new Command();
                cmd.Type = "TourSyvatro";
                cmd.Method = "Close";
                cmd.Parameters = new object[] { shutdown };
                return cmd;
            }

            /// <sumary>
            /// Connects to a remote TCP listener.
            /// </sumary>
            /// <param name="address">the IPV4 localhost:port address</param>
            public static Command Connect(string address)
            {
                Command cmd = new Command();
                cmd.Type = "TourSyvatro";
                cmd.Method = "Connect";
                cmd.Parameters = new object[] { address };
                return cmd;
            }

            /// <sumary>
            /// Initializes Syvatro shots.
            /// </sumary>
            /// <param name="address">the IPV4 localhost:port address for the UDP server</param>
            public static Command Initialize(string address)
            {
                Command cmd = new Command();
                cmd.Type = "TourSyvatro";
                cmd.Method = "Initialize";
                cmd.Parameters = new object[] { address };
                return cmd;
            }

        }
        /// <sumary>
        /// Contains static functions for <see cref="Syvatro4" />.
        /// </sumary>
        public static class Syvatro4
        {
            /// <sumary>
            /// Sets the debugLevel setting.
            /// </sumary>
            public static Command SetDebugLevel(DebugLevel value)
            {
                Command cmd = new Command();
                cmd.Type = "Syvatro4";
                cmd.Method = "SetVar";
                cmd.Parameters = new object[] { "debugLevel", value };
                return cmd;
            }

            /// <sumary>
            /// Closes all connections.
            /// </sumary>
            /// <param name="shutdown">a flag that indicates shutdown</param>
            public static Command Close(bool shutdown)
            {
                Command cmd = new Command();
                cmd.Type = "Syvatro4";
                cmd.Method = "Close";
                cmd.Parameters = new object[] { shutdown };
                return cmd;
            }

            /// <sumary>
            /// Connects to a remote TCP listener.
            /// </sumary>
            /// <param name="address">the IPV4 localhost:port address</param>
            public static Command Connect(string address)
            {
                Command cmd = new Command();
                cmd.Type = "Syvatro4";
                cmd.Method = "Connect";
                cmd.Parameters = new object[] { address };
                return cmd;
            }

        }
        /// <sumary>
        /// Contains static functions for <see cref="SyvatroPlatform" />.
        /// </sumary>
        public static class SyvatroPlatform
        {
            public static class Event
            {
                /// <summary>
                /// These names are shared with methods elsewhere (Close, Create); they are event
                /// strings for Subscribe, not methods.
                /// </summary>
                public const string Close = "Close";
                public const string Create = "Create";
                public const string Disconnect = "Disconnect";
                public const string Join = "Join";
                public const string Leave = "Leave";
                public const string SendCmd = "SendCmd";
                public const string SendRpc = "SendRpc";
            }

            /// <sumary>
            /// Event when a multicast client connects.
            /// </sumary>
            public static Command OnClientConnected(object connection)
            {
                Command cmd = new Command();
                cmd.Type = "SyvatroPlatform";
                cmd.Method = "OnClientConnected";
                cmd.Parameters = new object[] { connection };
                return cmd;
            }

            /// <sumary>
            /// Event when a multicast client disconnects.
            /// </sumary>
            public static Command OnClientDisconnected(object connection)
            {
                Command cmd = new Command();
                cmd.Type = "SyvatroPlatform";
                cmd.Method = "OnClientDisconnected";
                cmd.Parameters = new object[] { connection };
                return cmd;
            }

            /// <sumary>
            /// Event when cmd buffer data comes in.
            /// </sumary>
            public static Command OnCmd(object connection, byte[] data)
            {
                Command cmd = new Command();
                cmd.Type = "SyvatroPlatform";
                cmd.Method = "OnCmd";
                // byte[] data is written as one base64 string. connection is typed object, and its
                // shape depends on the runtime type.
                cmd.Parameters = new object[] { connection, data };
                return cmd;
            }

            /// <sumary>
            /// Event when the multicast client connects.
            /// </sumary>
            public static Command OnConnected()
            {
                Command cmd = new Command();
                cmd.Type = "SyvatroPlatform";
                cmd.Method = "OnConnected";
                cmd.Parameters = new object[] { };
                return cmd;
            }

            /// <sumary>
            /// Event when the multicast client disconnects.
            /// </sumary>
            public static Command OnDisconnected()
            {
                Command cmd = new Command();
                cmd.Type = "SyvatroPlatform";
                cmd.Method = "OnDisconnected";
                cmd.Parameters = new object[] { };
                return cmd;
            }

            /// <sumary>
            /// Event when rpc buffered data comes in.
            /// </sumary>
            public static Command OnRpc(object connection, byte[] data)
            {
                Command cmd = new Command();
                cmd.Type = "SyvatroPlatform";
                cmd.Method = "OnRpc";
                cmd.Parameters = new object[] { connection, data };
                return cmd;
            }

            /// <sumary>
            /// Subscribes to the event.
            /// </sumary>
            /// <param name="event">the event name</param>
            public static Command Subscribe(string @event = "")
            {
                Command cmd = new Command();
                cmd.Type = "SyvatroPlatform";
                cmd.Method = "Subscribe";
                cmd.Parameters = new object[] { @event };
                return cmd;
            }

        }
        /// <sumary>
        /// Contains static functions for <see cref="SyvatroRange" />.
        /// </sumary>
        public static class SyvatroRange
        {
            /// <sumary>
            /// Sets the activityId property.
            /// </sumary>
            public static Command SetActivityId(string value)
            {
                Command cmd = new Command();
                cmd.Type = "SyvatroRange";
                cmd.Method = "SetVar";
                cmd.Parameters = new object[] { "activityId", value };
                return cmd;
            }

            /// <sumary>
            /// Sets the apiKey property.
            /// </sumary>
            public static Command SetApiKey(string value)
            {
                Command cmd = new Command();
                cmd.Type = "SyvatroRange";
                cmd.Method = "SetVar";
                // The value is sent as plain text inside the command JSON, so it appears wherever
                // serialized commands are logged or stored.
                cmd.Parameters = new object[] { "apiKey", value };
                return cmd;
            }

            /// <sumary>
            /// Sets the bayId property.
            /// </sumary>
            public static Command SetBayId(string value)
            {
                Command cmd = new Command();
                cmd.Type = "SyvatroRange";
                cmd.Method = "SetVar";
                cmd.Parameters = new object[] { "bayId", value };
                return cmd;
            }

            /// <sumary>
            /// Sets the bayName property.
            /// </sumary>
            public static Command SetBayName(string value)
            {
                Command cmd = new Command();
                cmd.Type = "SyvatroRange";
                cmd.Method = "SetVar";
                cmd.Parameters = new object[] { "bayName", value };
                return cmd;
            }

            /// <sumary>
            /// Sets the debugLevel setting.
            /// </sumary>
            public static Command SetDebugLevel(DebugLevel value)
            {
                Command cmd = new Command();
                cmd.Type = "SyvatroRange";
                cmd.Method = "SetVar";
                cmd.Parameters = new object[] { "debugLevel", value };
                return cmd;
            }

            /// <sumary>
            /// Sets the rangeServer property.
            /// </sumary>
            public static Command SetRangeServer(string value)
            {
                Command cmd = new Command();
                cmd.Type = "SyvatroRange";
                cmd.Method = "SetVar";
                cmd.Parameters = new object[] { "rangeServer", value };
                return cmd;
            }

            /// <sumary>
            /// Sets the renderServer property.
            /// </sumary>
            public static Command SetRenderServer(string value)
            {
                Command cmd = new Command();
                cmd.Type = "SyvatroRange";
                cmd.Method = "SetVar";
                cmd.Parameters = new object[] { "renderServer", value };
                return cmd;
            }

            /// <sumary>
            /// Sets the renderStation property.
            /// </sumary>
            public static Command SetRenderStation(string value)
            {
                Command cmd = new Command();
                cmd.Type = "SyvatroRange";
                cmd.Method = "SetVar";
                cmd.Parameters = new object[] { "renderStation", value };
                return cmd;
            }

            /// <sumary>
            /// Sets the shotToken property.
            /// </sumary>
            public static Command SetSimulateShotToken(string value)
            {
                Command cmd = new Command();
                cmd.Type = "SyvatroRange";
                cmd.Method = "SetVar";
                // The XML summary says shotToken, but the key actually sent is
                // "simulateShotToken".
                cmd.Parameters = new object[] { "simulateShotToken", value };
                return cmd;
            }

            /// <sumary>
            /// Sets the token property.
            /// </sumary>
            public static Command SetToken(string value)
            {
                Command cmd = new Command();
                cmd.Type = "SyvatroRange";
                cmd.Method = "SetVar";
                // The token is sent in plain text within the command, as with the API key.
                cmd.Parameters = new object[] { "token", value };
                return cmd;
            }

            /// <sumary>
            /// Closes all connections.
            /// </sumary>
            /// <param name="shutdown">a flag that indicates shutdown</param>
            public static Command Close(bool shutdown)
            {
                Command cmd = new Command();
                cmd.Type = "SyvatroRange";
                cmd.Method = "Close";
                cmd.Parameters = new object[] { shutdown };
                return cmd;
            }

            /// <sumary>
            /// Connects to an API.
            /// </sumary>
            /// <param name="address">the address to connect to; use http or https</param>
            public static Command Connect(string address)
            {
                Command cmd = new Command();
                cmd.Type = "SyvatroRange";
                cmd.Method = "Connect";
                cmd.Parameters = new object[] { address };
                return cmd;
            }

            /// <sumary>
            /// Runs a 4x4 2016 Challenge.
            /// </sumary>
            public static Command Demo()
            {
                Command cmd = new Command();
                cmd.Type = "SyvatroRange";
                cmd.Method = "Demo";
                cmd.Parameters = new object[] { };
                return cmd;
            }

            /// <sumary>
            /// Ends the activity.
            /// </sumary>
            public static Command EndActivity()
            {
                Command cmd = new Command();
                cmd.Type = "SyvatroRange";
                cmd.Method = "EndActivity";
                cmd.Parameters = new object[] { };
                return cmd;
            }

            /// <sumary>
            /// Initializes using the client.
            /// </sumary>
            public static Command Initialize()
            {
                Command cmd = new Command();
                cmd.Type = "SyvatroRange";
                cmd.Method = "Initialize";
                cmd.Parameters = new object[] { };
                return cmd;
            }

            /// <sumary>
            /// Loads the API resources.
            /// </sumary>
            public static Command LoadAsync()
            {
                Command cmd = new Command();
                cmd.Type = "SyvatroRange";
                cmd.Method = "LoadAsync";
                cmd.Parameters = new object[] { };
                return cmd;
            }

            /// <sumary>
            /// Closes the API.
            /// </sumary>
            public static Command UnloadAsync()
            {
                Command cmd = new Command();
                cmd.Type = "SyvatroRange";
                cmd.Method = "UnloadAsync";
                cmd.Parameters = new object[] { };
                return cmd;
            }

        }
        /// <sumary>
        /// Contains static functions for <see cref="WebSocketClient" />.
        /// </sumary>
        public static class WebSocketClient
        {
            /// <sumary>
            /// Sets the address property.
            /// </sumary>
            public static Command SetAddress(string value)
            {
                Command cmd = new Command();
                cmd.Type = "WebSocketClient";
                cmd.Method = "SetVar";
                // The key "address" matches HttpClient.SetAddress; Type alone decides which
                // component receives it.
                cmd.Parameters = new object[] { "address", value };
                return cmd;
            }

            /// <sumary>
            /// Sets the debugLevel setting.
            /// </sumary>
            public static Command SetDebugLevel(DebugLevel value)
            {
                Command cmd = new Command();
                cmd.Type = "WebSocketClient";
                cmd.Method = "SetVar";
                cmd.Parameters = new object[] { "debugLevel", value };
                return cmd;
            }

            /// <sumary>
            /// Closes all connections and cancels any pending requests.
            /// </sumary>
            /// <param name="shutdown">a flag that indicates shutdown</param>
            public static Command Close(bool shutdown)
            {
                Command cmd = new Command();
                cmd.Type = "WebSocketClient";
                cmd.Method = "Close";
                cmd.Parameters = new object[] { shutdown };
                return cmd;
            }

            /// <sumary>
            /// Creates an HTTP client pointing to an address.
            /// </sumary>
            /// <param name="address">the address to connect to</param>
            public static Command Connect(string address)
            {
                Command cmd = new Command();
                cmd.Type = "WebSocketClient";
                cmd.Method = "Connect";
                cmd.Parameters = new object[] { address };
                return cmd;
            }

        }
        /// <sumary>
        /// Contains static functions for <see cref="WebSocketServer" />.
        /// </sumary>
        public static class WebSocketServer
        {
            /// <sumary>
            /// Sets the debugLevel setting.
            /// </sumary>
            public static Command SetDebugLevel(DebugLevel value)
            {
                Command cmd = new Command();
                cmd.Type = "WebSocketServer";
                cmd.Method = "SetVar";
                cmd.Parameters = new object[] { "debugLevel", value };
                return cmd;
            }

            /// <sumary>
            /// Closes all connections.
            /// </sumary>
            /// <param name="shutdown">a flag that indicates shutdown</param>
            public static Command Close(bool shutdown)
            {
                Command cmd = new Command();
                cmd.Type = "WebSocketServer";
                cmd.Method = "Close";
                cmd.Parameters = new object[] { shutdown };
                return cmd;
            }

            /// <sumary>
            /// Sets the port and protocol.
            /// </sumary>
            /// <param name="port">the port to listen on</param>
            public static Command SetPort(int port)
            {
                Command cmd = new Command();
                cmd.Type = "WebSocketServer";
                cmd.Method = "SetPort";
                cmd.Parameters = new object[] { port };
                return cmd;
            }

            /// <sumary>
            /// Sets the port and protocol.
            /// </sumary>
            /// <param name="port">the port to listen on</param>
            /// <param name="protocol">the protocol: http/ws or https/wss</param>
            public static Command SetPortWithProtocol(int port, string protocol)
            {
                Command cmd = new Command();
                cmd.Type = "WebSocketServer";
                cmd.Method = "SetPortWithProtocol";
                // protocol is free text with no check here. An unexpected value is only rejected
                // by the receiver, if at all.
                cmd.Parameters = new object[] { port, protocol };
                return cmd;
            }

        }
    }
}
