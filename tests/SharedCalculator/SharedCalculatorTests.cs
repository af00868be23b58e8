/*
 * Checks the golf calculator extensions on a Measurement by comparing results across ball speeds,
 * altitudes and clubs, mostly by order rather than exact values. It also checks that optimized
 * values stay within their bounds and that default club configurations give fixed lofts or throw.
 */
using System;
using System.Linq;
using SyvaTro.Api.Measures.Golf;
using SyvaTro.Api.Measures.Golf.SharedCalculator;
using SyvaTro.SharedCalculator.Golf;
using Xunit;

namespace SyvaTro.Tests.SharedCalculator
{
    public class SharedCalculatorTests
    {
        /// <summary>
        /// Every shot has the same launch, with only ball speed varying; Carry of 1 is a measured
        /// carry far below any flown result.
        /// </summary>
        private static Measurement Shot(double ballSpeed) => new Measurement
        {
            Id = Guid.NewGuid(),
            Kind = "Measurement",
            BallSpeed = ballSpeed,
            LaunchAngle = 16,
            LaunchDirection = 0,
            SpinRate = 7000,
            SpinAxis = 5,
            Carry = 1
        };

        /// <summary>
        /// The data normalization job: the measured launch is flown again in standard conditions.
        /// </summary>
        [Fact]
        public void NormalizeMeasurement_FollowsBallSpeedAndAir()
        {
            var slow = Shot(45).NormalizeMeasurement(BallType.Premium, ClubType.Iron7);
            var fast = Shot(55).NormalizeMeasurement(BallType.Premium, ClubType.Iron7);
            var thinAir = Shot(55).NormalizeMeasurement(BallType.Premium, ClubType.Iron7, altitude: 2000);

            // A 10 m ball speed increase must add more than 10 to carry, which rules out a carry
            // barely touched by speed.
            Assert.True(fast.Carry.Value.Value > slow.Carry.Value.Value + 10);
            Assert.True(thinAir.Carry.Value.Value > fast.Carry.Value.Value);
            Assert.True(fast.Total.Value.Value > fast.Carry.Value.Value);
            Assert.True(fast.CarrySide.Value.Value > 0, "a spin axis tilted right curves the ball right");
            Assert.Equal(new[] { "Flight", "Roll" }, fast.BallPositions.Select(p => p.Kind));
            // The last flight sample's X equals Carry to six decimals, so carry is measured along
            // X.
            Assert.Equal(fast.Carry.Value.Value, fast.BallPositions[0].Last().Position.X.Value, 6);
            // The measured ball speed passes through unchanged.
            Assert.Equal(55, fast.BallSpeed.Value.Value);
        }

        [Fact]
        public void OptimizeStroke_FollowsBallSpeed_WithBoundsAroundTheOptimum()
        {
            var slow = Shot(45).OptimizeStroke(ClubType.SixIron);
            var fast = Shot(55).OptimizeStroke(ClubType.SixIron);
            var driver = Shot(70).OptimizeStroke(ClubType.Driver);

            Assert.True(fast.Measurement.Carry.Value.Value > slow.Measurement.Carry.Value.Value + 10);
            Assert.True(driver.Measurement.Carry.Value.Value > fast.Measurement.Carry.Value.Value);
            // The optimum launch angle lies between the lower and upper bounds.
            Assert.InRange(fast.Measurement.LaunchAngle.Value.Value, fast.MeasurementLower.LaunchAngle.Value.Value, fast.MeasurementUpper.LaunchAngle.Value.Value);
            Assert.True(fast.DistanceLevel < 10, "a measured carry of 1 m is far below the optimum");
            // The upper bound carries one trajectory, and it has samples.
            Assert.NotEmpty(fast.MeasurementUpper.BallPositions.Single());
        }

        [Fact]
        public void DefaultClubConfiguration_GivesTheLoftOfTheClub_AndRejectsOthers()
        {
            Assert.Equal(18, ClubType.ThreeWood.DefaultClubConfiguration().StaticLoft);
            Assert.Equal(47, ClubType.GapWedge.DefaultClubConfiguration().StaticLoft);
            // Clubs without a default configuration throw rather than return a fallback.
            Assert.Throws<ArgumentOutOfRangeException>(() => ClubType.Hybrid4.DefaultClubConfiguration());
        }
    }
}
