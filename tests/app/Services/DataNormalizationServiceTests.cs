/*
 * Resolves the app's normalization service from a serverless host and runs three made-up pro
 * measurements through it, for a premium ball and a 7 iron. The measurements differ only in ball
 * speed. The faster shot keeps its 55 ball speed, carries more than 10 further than the slower
 * one, has a total beyond its carry, and has ball positions. A shot with no ball speed gives null.
 */
using System;
using System.Threading.Tasks;
using SyvaTro.Api.Measures.Golf;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.DrivingRangeApp.Services;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.SharedCalculator.Golf;
using Xunit;

namespace SyvaTro.Tests.App.Services
{
    [Collection("App")]
    public class DataNormalizationServiceTests
    {
        [Fact]
        public async Task AShotIsFlownAgainInStandardConditionsAndOneThatCannotBeGivesNull()
        {
            await using var app = await AppTestHost.StartAsync(server: false);
            var normalization = app.Resolve<IDataNormalizationService>();
            var conditions = new ProGolfNormalizationConditions(BallType.Premium, ClubType.Iron7);
            // Every shot is given a carry of 1, so the carries compared below come from the
            // normalization and not from the input.
            ProMeasurement Shot(double? ballSpeed) => new ProMeasurement(new Measurement
            {
                Id = Guid.NewGuid(), Kind = "Measurement", BallSpeed = ballSpeed, LaunchAngle = 16, SpinRate = 7000, SpinAxis = 0, Carry = 1
            });

            var slow = normalization.NormalizeProGolfMeasurement(Shot(45), conditions);
            var fast = normalization.NormalizeProGolfMeasurement(Shot(55), conditions);

            Assert.Equal(55, fast.BallSpeed.Value.Value);
            Assert.True(fast.Carry.Value.Value > slow.Carry.Value.Value + 10);
            Assert.True(fast.Total.Value.Value > fast.Carry.Value.Value);
            Assert.NotEmpty(fast.BallPositions);
            Assert.Null(normalization.NormalizeProGolfMeasurement(Shot(null), conditions));
        }
    }
}
