using System.Collections.Generic;

namespace SyvaTro.DrivingRangeApp.Debugging.Models
{
    /// <summary>
    /// The servers of one stage, under the stage's name.
    /// </summary>
    public class EnvironmentGroup
    {
        public string StageType { get; set; }

        public List<Environment> Environments { get; set; }
    }
}
