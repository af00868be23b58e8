/*
 * Runtime state of one player: config, status flags such as idle, active, local and ghost, current
 * and available clubs, shot type, team, ball, world position and facing, and pin tending.
 */
using System.Numerics;

namespace IxtaNia.Api
{
    public class Player
    {
        public PlayerConfig Config { get; set; }
        public bool Idle { get; set; }
        public bool Active { get; set; }
        public bool Drop { get; set; }
        public bool PostShot { get; set; }
        public bool Owner { get; set; }
        public bool HoleOwner { get; set; }
        public bool Local { get; set; }
        public bool Ghost { get; set; }
        public bool Ready { get; set; }
        public Club Club { get; set; }
        public ShotType ShotType { get; set; }
        /// <summary>
        /// Set separately from Config.Clubs, so the two arrays can differ.
        /// </summary>
        public Club[] Clubs { get; set; }
        public Team Team { get; set; }
        /// <summary>
        /// Ball should be in team as well
        /// </summary>
        public Ball Ball { get; set; }
        /// <summary>
        /// Positional fields
        /// </summary>
        public Vector3 Position { get; set; }
        /// Forward Direction Vector
        public Vector3 Forward { get; set; }
        public bool PinTending { get; set; }
    }
}
