/*
 * Picks the target farthest from a bay, measured in the horizontal X/Z plane with height ignored.
 */
using System.Linq;
using System.Numerics;
using SyvaTro.Api.Range.Abstractions.Models;

namespace SyvaTro.DrivingRangeApp.Extensions
{
    public static class BayExtensions
    {
        public static Target GetFarthestTargetFromBay(this Bay bay, System.Collections.Generic.IEnumerable<Target> targets)
        {
            Vector2 bayPosition = new Vector2((float)bay.SiteLocation.X, (float)bay.SiteLocation.Z);
            float maxDistance = 0;
            Target farthestTarget = null;

            // A null or empty target sequence returns null.
            if (targets.IsNullOrEmpty())
            {
                return farthestTarget;
            }

            var targetList = targets.ToList();
            for (int i = 0; i < targetList.Count; i++)
            {
                Vector2 targetVector = new Vector2((float)targetList[i].SiteLocation.X,(float)targetList[i].SiteLocation.Z);
                var distance = Vector2.Distance(bayPosition, targetVector);
                // The comparison is strict and starts from zero, so ties keep the earlier target
                // and a target exactly on the bay is never chosen. With targets at 30 and 50
                // units, the 50-unit one is returned.
                if (distance > maxDistance)
                {
                    maxDistance = distance;
                    farthestTarget = targetList[i];
                }
            }

            return farthestTarget;
        }
    }
}
