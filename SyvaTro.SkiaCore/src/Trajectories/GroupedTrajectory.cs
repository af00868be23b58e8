/*
 * Tags a trajectory rendering with a group id. Each of the four constructors forwards its
 * trajectory data and options to the matching TrajectoryRendering constructor, then stores the
 * group id. The BallPosition and BallPositions forms take no time interval; the other two default
 * it to 0.1.
 */
using System;
using SyvaTro.Api.Measures;

namespace SyvaTro.SkiaCore.Trajectories
{
    public class GroupedTrajectory : TrajectoryRendering
    {
        /// <summary>
        /// Set through Init by each constructor and still writable afterwards.
        /// </summary>
        public Guid GroupId { get; set; }
        public GroupedTrajectory(Guid groupId, IBallTrajectory[] trajectory, Guid? id = null, double timeInterval = 0.1, float? landingHeight = null, bool shouldHideGradient = false) : base(trajectory, id, timeInterval, landingHeight, shouldHideGradient)
        {
            Init(groupId);
        }
        
        public GroupedTrajectory(Guid groupId, BallTrajectory[] trajectory, Guid? id = null, double timeInterval = 0.1, float? landingHeight = null, bool shouldHideGradient = false) : base(trajectory, id, timeInterval, landingHeight, shouldHideGradient)
        {
            Init(groupId);
        }
        
        public GroupedTrajectory(Guid groupId, BallPosition[] trajectory, Guid? id = null, float? landingHeight = null, bool shouldHideGradient = false) : base(trajectory, id, landingHeight, shouldHideGradient)
        {
            Init(groupId);
        }

        public GroupedTrajectory(Guid groupId, BallPositions[] ballPositions, Guid? id = null, float? landingHeight = null, bool shouldHideGradient = false) : base(ballPositions, id, landingHeight, shouldHideGradient)
        {
            Init(groupId);
        }

        protected void Init(Guid groupId)
        {
            GroupId = groupId;
        }
    }
}
