/*
 * Per-player profile and preferences: identity, handicap, handedness, units, club set, ball,
 * device, difficulty, preferred tee, tracer, cameras, distance markers, putting and green-grid
 * options, swing speeds, gender and auto-putting.
 */
namespace IxtaNia.Api
{
    public class PlayerConfig
    {
        public string Name { get; set; }
        public string ExternalPlayerID { get; set; }
        /// <summary>
        /// A float, so a fractional handicap such as 12.4 is kept whole.
        /// </summary>
        public float Handicap { get; set; }
        /// <summary>
        /// True for Righty, False for Lefty
        /// </summary>
        public bool Handedness { get; set; }
        public UnitDistance UnitDistance { get; set; }
        public UnitSpeed UnitSpeed { get; set; }
        /// <summary>
        /// Wind reuses the UnitSpeed enum but is its own property, so wind units can differ from
        /// ball-speed units.
        /// </summary>
        public UnitSpeed UnitWind { get; set; }
        public Club[] Clubs { get; set; }

        public BallType BallType { get; set; }

        public PlayerDevice Device { get; set; }

        public GameDifficulty Difficulty { get; set; }

        /// <summary>
        /// The preferred tee
        /// </summary>
        public string Tee { get; set; }

        public Tracer Tracer { get; set; }

        public string DeviceUniqueIdentifier { get; set; }

        public PlayCamera PlayCamera { get; set; }

        public SnapCamera SnapCamera { get; set; }
        public DistanceMarker DistanceMarker { get; set; }
        public int DelayTimer { get; set; }

        public GamePutting Putting { get; set; }
        
        public GreenGridOptions GreenGrid { get; set; }
        
        public int DriverSpeed { get; set; }
        
        public int SixSpeed { get; set; }
        
        public Gender Gender { get; set; }
        
        public bool IsAutoPutting { get; set; }
    }
}
