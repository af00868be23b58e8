namespace SyvaTro.DrivingRangeApp.Models
{
    /// <summary>
    /// A unit system the user can pick: the country codes it stands for, its name and its units.
    /// </summary>
    public class UnitSystemInfo
    {
        public UnitSystemInfo(string[] code, string name, string units, string testIdentifierSurfix)
        {
            Code = code;
            Name = name;
            Units = units;
            TestIdentifierSurfix = testIdentifierSurfix;
        }

        public string[] Code { get; }

        public string Name { get; }

        public string Units { get; }

        public string DisplayName => $"{Name} ({Units})";

        public string TestIdentifierSurfix { get; }
    }
}
