namespace SyvaTro.Api.Data.Baseball
{
    using System.Collections.Generic;

    public class LiveBallPosition : IExtensibleData
    {
        /// <summary>
        /// Time offset
        /// Unit :: s
        /// </summary>
        public double Time { get; set; }

        /// <summary>
        /// Position of the ball
        /// Unit :: m
        /// </summary>
        public Vector3D Position { get; set; }

        public IDictionary<string, object> Data { get; set; }
    }
}
