/*
 * Builds topic strings of the form "Kind:id" for an event's Topic; each helper only prefixes the
 * given id, with no checks.
 */
namespace SyvaTro.Golf.Events.Models.Definitions
{
    public static class Topics
    {
        /// <summary>
        /// For example, facilityId "abc" gives "Facility:abc"; a null id gives "Facility:" because
        /// interpolation writes null as empty.
        /// </summary>
        public static string GetFacilityTopic(string facilityId)
        {
            return $"Facility:{facilityId}";
        }

        public static string GetLocationTopic(string locationId)
        {
            return $"Location:{locationId}";
        }

        public static string GetBayTopic(string bayId)
        {
            return $"Bay:{bayId}";
        }

        /// <summary>
        /// GetUserTopic and GetPlayerTopic both take a parameter named playerId but give different
        /// prefixes, so both sides must use the same helper.
        /// </summary>
        public static string GetUserTopic(string playerId)
        {
            return $"User:{playerId}";
        }

        public static string GetTournamentTopic(string tournamentId)
        {
            return $"Tournament:{tournamentId}";
        }

        public static string GetSiteTopic(string siteId)
        {
            return $"Site:{siteId}";
        }

        public static string GetHostTopic(string hostId)
        {
            return $"Host:{hostId}";
        }

        public static string GetSessionTopic(string sessionId)
        {
            return $"Session:{sessionId}";
        }

        public static string GetPlayerTopic(string playerId)
        {
            return $"Player:{playerId}";
        }

        public static string AllFacilitiesTopic { get => "Facility:All"; }
    }
}
