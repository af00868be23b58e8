using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using SyvaTro.AppCore.Extensions;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.Strokes;

namespace SyvaTro.DrivingRangeApp.Helpers
{
    public static class PracticeReportShotEvaluator
    {
        /// <summary>
        /// Direction relative to the target as seen from the bay; Short means the ball stopped
        /// between the target and the bay.
        /// </summary>
        public enum StrokeDirection
        {
            None,
            Long,
            Short,
            Left,
            Right
        }

        /// <summary>
        /// Calculates StrokeDirection e.g., long, short, left, right, and so on
        /// </summary>
        /// <param name="angle">angle between vector from center of target to ball and vector from center of target to net in degrees</param>
        public static StrokeDirection GetStrokeDirection(float angle)
        {
            // Angles outside 0 to 360, NaN or infinity give None, which
            // GetAngleBetweenStrokeAndTarget returns when the axis is undefined.
            if (float.IsNaN(angle) || float.IsInfinity(angle) || angle < 0 || angle > 360)
                return StrokeDirection.None;

            if (angle > 45 && angle <= 135)
                return StrokeDirection.Right;

            if (angle > 135 && angle <= 225)
                return StrokeDirection.Long;

            if (angle > 225 && angle <= 315)
                return StrokeDirection.Left;

            // Both 0 and 360 mean "towards the bay", so the Short range wraps around, for example
            // 350 and 20 are both Short.
            if ((angle >= 0 && angle <= 45) || (angle > 315 && angle <= 360))
                return StrokeDirection.Short;

            return StrokeDirection.None;
        }

        public static int CalculateCombineScore(Vector3 ballPosition, Vector3 targetPosition, float targetDistance)
        {
            var distance = Vector3.Distance(targetPosition, ballPosition);
            return CombineCalculator.CalculateCombineForTarget(targetDistance, distance);
        }

        public static bool GetIsBallInCenter(Vector3 ballPosition, Vector3 targetPosition, float targetDistance)
        {
            // A score strictly above 90 counts as centered; exactly 90 does not.
            return CalculateCombineScore(ballPosition, targetPosition, targetDistance) > 90;
        }

        /// <summary>
        /// Returns 0 to 360 degrees measured counter-clockwise, or NaN when the axis cannot be
        /// computed.
        /// </summary>
        public static float GetAngleBetweenStrokeAndTarget(Vector3 ballPosition, Vector3 targetPosition, Vector3 bayPosition)
        {
            Vector3 temporaryBallPosition = Vector3.Subtract(ballPosition, targetPosition); // shifted ball position
            Vector3 temporaryBayPosition = Vector3.Subtract(bayPosition, targetPosition); // shifted bay position

            var (axis, angleInRadians) = temporaryBallPosition.AngleBetween(temporaryBayPosition);
            float angleInDegrees = angleInRadians.RadiansToDegrees();

            // A NaN axis occurs when a vector is zero or both are parallel, so the side cannot be
            // told.
            if (float.IsNaN(axis.Y))
            {
                return float.NaN;
            }

            // The angle should increase counter-clockwise,
            // while the AngleBetween function gives min 0.0 and max 180 degrees
            if (Math.Sign(axis.Y) >= 0)
            {
                angleInDegrees = 360.0f - angleInDegrees;
            }

            return angleInDegrees;
        }

        /// <summary>
        /// Scales the target position on X and Z by the ratio between the length of the average ball position and the length of the target position
        /// </summary>
        public static Vector3 GetAverageBallPositionAdjustedTargetPosition(IEnumerable<StrokeWrapper> strokes, Vector3 targetPosition, Func<StrokeWrapper, Vector3> ballPositionSelector)
        {
            // Average throws when strokes is empty; a zero-length target gives a ratio of infinity
            // or NaN.
            var ballPositions = strokes.Select(stroke => ballPositionSelector(stroke));
            var averageBallPosition = new Vector3(ballPositions.Average(pos => pos.X),
            ballPositions.Average(pos => pos.Y),
            ballPositions.Average(pos => pos.Z));

            var averageBallPositionLength = averageBallPosition.Length();
            var targetPositionLength = targetPosition.Length();

            // For example, an average of length 90 and a target of length 100 give ratio 0.9, so X
            // and Z shrink by 10 percent while Y is kept.
            var ratio = averageBallPositionLength / targetPositionLength;
            return new Vector3(targetPosition.X * ratio, targetPosition.Y, targetPosition.Z * ratio);
        }
    }
}
