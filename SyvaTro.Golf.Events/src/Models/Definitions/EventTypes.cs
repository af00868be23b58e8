/*
 * String names for event types, referenced by EventAttribute on each model class and carried in
 * Event.EventType.
 */
namespace SyvaTro.Golf.Events.Models.Definitions
{
    /// <summary>
    /// Nested classes prefix their values with the class path, so Tps.Restart holds "Tps.Restart";
    /// top-level names have no prefix.
    /// </summary>
    public static class EventTypes
    {

        // Events

        public const string Notification = "Notification";

        public const string EndSession = "EndSession";

        public const string SessionEnding = "SessionEnding";

        public const string UserJoinedSession = "UserJoinedSession";

        public const string PinCodeSignIn = "PinCodeSignIn";


        /// <summary>
        /// Stroke
        /// </summary>
        public static class Stroke
        {
            public const string LiveStroke = "Stroke.LiveStroke";
        }

        /// <summary>
        /// Tournaments
        /// </summary>
        public static class Tournament
        {
            /// <summary>
            /// Nested two levels deep, giving the dotted value Tournament.Leaderboard.Updated.
            /// </summary>
            public static class Leaderboard
            {
                public const string Updated = "Tournament.Leaderboard.Updated";
            }
        }

        /// <summary>
        /// Tps
        /// </summary>
        public static class Tps
        {
            /// <summary>
            /// The names under Tps match the attributes on the models in Models.TPS.
            /// </summary>
            public const string StartBooking = "Tps.StartBooking";

            public const string LockScreen = "Tps.LockScreen";

            public const string UnlockScreen = "Tps.UnlockScreen";

            public const string Restart = "Tps.Restart";

            public const string Diagnostics = "Tps.Diagnostics";
        }

    }
}
