/*
 * Parses version text into a System.Version plus a pre-release label and compares two such values.
 * Parse fills both parts; CompareTo checks the numeric version first and only looks at the label
 * when the versions tie.
 */
namespace SyvaTro.Api.Devices
{
    using System;
    using System.Linq;

    /// <summary>
    /// A version such as 1.4.2-beta.3+build.7, ordered by semantic versioning rules: a
    /// pre-release sorts below its release, and build metadata is ignored.
    /// </summary>
    public class SemanticVersion : IComparable<SemanticVersion>, IComparable
    {
        public Version Version { get; private set; }

        public string PreRelease { get; private set; }

        /// <summary>
        /// Drops build metadata after '+', takes the label after the first '-', and defaults
        /// missing minor and patch to 0, so "1.4-rc.1+x" gives 1.4.0 and "rc.1"; non-numeric parts
        /// throw from int.Parse.
        /// </summary>
        public static SemanticVersion Parse(string value)
        {
            var core = value.Split('+')[0];
            var dash = core.IndexOf('-');
            var numbers = (dash < 0 ? core : core.Substring(0, dash)).Split('.');
            var version = new Version(int.Parse(numbers[0]), numbers.Length > 1 ? int.Parse(numbers[1]) : 0, numbers.Length > 2 ? int.Parse(numbers[2]) : 0);
            return new SemanticVersion { Version = version, PreRelease = dash < 0 ? "" : core.Substring(dash + 1) };
        }

        public int CompareTo(SemanticVersion other)
        {
            var result = Version.CompareTo(other.Version);
            if (result != 0 || PreRelease == other.PreRelease)
            {
                return result;
            }

            if (PreRelease.Length == 0 || other.PreRelease.Length == 0)
            {
                return PreRelease.Length == 0 ? 1 : -1;
            }

            var mine = PreRelease.Split('.');
            var theirs = other.PreRelease.Split('.');
            foreach (var (a, b) in mine.Zip(theirs, (a, b) => (a, b)))
            {
                var aNumeric = int.TryParse(a, out var aNumber);
                var bNumeric = int.TryParse(b, out var bNumber);
                // Numbers compare numerically and sort below text identifiers; text compares
                // ordinally, so "rc.2" sorts below "rc.10" because both parts are numeric.
                result = aNumeric && bNumeric ? aNumber.CompareTo(bNumber)
                    : aNumeric != bNumeric ? (aNumeric ? -1 : 1)
                    : string.CompareOrdinal(a, b);
                if (result != 0)
                {
                    return result;
                }
            }

            // All shared identifiers tie, so the longer list wins: "alpha" sorts below "alpha.1".
            return mine.Length.CompareTo(theirs.Length);
        }

        public int CompareTo(object obj) => CompareTo((SemanticVersion)obj);

        /// <summary>
        /// Build metadata is not kept, so printing a parsed "1.0.0+b" gives "1.0.0".
        /// </summary>
        public override string ToString() => PreRelease.Length == 0 ? Version.ToString() : Version + "-" + PreRelease;
    }
}
