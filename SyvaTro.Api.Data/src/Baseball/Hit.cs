/*
 * Collects a batted ball's launch, fitted trajectory, last measured point and landing point, with
 * its own ReducedAccuracy flags and extra Data.
 */
namespace SyvaTro.Api.Data.Baseball
{
    using System.Collections.Generic;

    public class Hit : IExtensibleData
    {
        public HitLaunch Launch { get; set; }

        public HitTrajectory Trajectory { get; set; }

        public ObservedPoint LastMeasured { get; set; }

        public ObservedPoint Landing { get; set; }

        public string[] ReducedAccuracy { get; set; }

        public IDictionary<string, object> Data { get; set; }
    }
}
