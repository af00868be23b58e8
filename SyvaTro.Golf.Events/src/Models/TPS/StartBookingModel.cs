using System.Collections.Generic;
using SyvaTro.Golf.Events.Models.Definitions;

namespace SyvaTro.Golf.Events.Models.TPS
{
    /// <summary>
    /// Starts a booking on a bay with the listed players and chosen activity.
    /// </summary>
    [EventAttribute(EventTypes.Tps.StartBooking)]
    public class StartBookingModel
    {
        /// <summary>
        /// A List of the players that wants to play.
        /// </summary>
        public IList<RemotePlayer> Players { get; set; }

        /// <summary>
        /// Activity to start
        /// </summary>
        public ActivityTypes ActivityType { get; set; }

        /// <summary>
        /// Course to play
        /// </summary>
        public string Course { get; set; }

        /// <summary>
        /// Tee to play
        /// </summary>
        public string Tee { get; set; }
    }

    /// <summary>
    /// Player details sent with a booking; all fields are free text with no format checks.
    /// </summary>
    public class RemotePlayer
    {
        /// <summary>
        /// UserId for this player
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// Player nickname
        /// </summary>
        public string Nick { get; set; }

        /// <summary>
        /// Player gender [M, F, U]
        /// </summary>
        public string Gender { get; set; }

        /// <summary>
        /// Player email
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// Player handicap
        /// </summary>
        public string Hcp { get; set; }

        /// <summary>
        /// Player profile image
        /// </summary>
        public string ImageUrl { get; set; }
    }
}
