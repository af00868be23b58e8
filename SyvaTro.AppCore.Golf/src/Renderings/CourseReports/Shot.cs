/*
 * Immutable value for one played shot: its number, start, end and drop points, club, lies, result,
 * distance and shots to add. Equality compares every property, and NotDefault tells a constructed
 * shot apart from default(Shot).
 */
using System;
using System.Text;
using SkiaSharp;

namespace SyvaTro.AppCore.Golf.Renderings.CourseReports
{
    public readonly struct Shot : IEquatable<Shot>
    {
        /// <summary>
        /// True for every instance made through the constructor and false for default(Shot).
        /// </summary>
        public bool NotDefault { get; }

        public int ShotNumber { get; }

        public SKPoint StartPosition { get; }

        public SKPoint EndPosition { get; }

        public SKPoint DropPosition { get; }

        public string Club { get; }

        public string LaunchLie { get; }

        public string FinalLie { get; }

        public string ShotResult { get; }

        public float Distance { get; }

        public int ShotsToAdd { get; }

        public Shot(int shotNumber, SKPoint startPosition, SKPoint endPosition, SKPoint dropPosition, string club, string launchLie, string finalLie, string shotResult, float distance, int shotsToAdd)
        {
            NotDefault = true;
            ShotNumber = shotNumber;
            StartPosition = startPosition;
            EndPosition = endPosition;
            DropPosition = dropPosition;
            Club = club;
            LaunchLie = launchLie;
            FinalLie = finalLie;
            ShotResult = shotResult;
            Distance = distance;
            ShotsToAdd = shotsToAdd;
        }

        public override bool Equals(object obj)
        {
            if (obj is Shot shot)
                return Equals(shot);

            return false;
        }

        /// <summary>
        /// Returns at the first difference. Strings use ordinal value equality, and points are
        /// compared coordinate by coordinate with exact float equality, so distances of 120.0 and
        /// 120.5 make two shots unequal.
        /// </summary>
        public bool Equals(Shot other)
        {
            if (ShotNumber != other.ShotNumber)
                return false;
            if (Club != other.Club)
                return false;
            if (LaunchLie != other.LaunchLie)
                return false;
            if (FinalLie != other.FinalLie)
                return false;
            if (ShotResult != other.ShotResult)
                return false;
            if (Distance != other.Distance)
                return false;
            if (ShotsToAdd != other.ShotsToAdd)
                return false;
            if (StartPosition.X != other.StartPosition.X)
                return false;
            if (StartPosition.Y != other.StartPosition.Y)
                return false;
            if (EndPosition.X != other.EndPosition.X)
                return false;
            if (EndPosition.Y != other.EndPosition.Y)
                return false;
            if (DropPosition.X != other.DropPosition.X)
                return false;
            if (DropPosition.Y != other.DropPosition.Y)
                return false;
            // Separates a real shot from default(Shot) even when every other value matches, e.g. a
            // constructed shot with all zeros and null strings.
            if (NotDefault != other.NotDefault)
                return false;
            return true;
        }

        /// <summary>
        /// Delegates to Equals(Shot), so == and != follow the same member-by-member rules.
        /// </summary>
        public static bool operator ==(Shot left, Shot right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(Shot left, Shot right)
        {
            return !(left == right);
        }

        public override int GetHashCode()
        {
            // Hashes the same members that Equals compares, so equal shots hash equally.
            return (NotDefault, ShotNumber, StartPosition, EndPosition, DropPosition, Club, LaunchLie, FinalLie, ShotResult, Distance, ShotsToAdd).GetHashCode();
        }

        public override string ToString()
        {
            // One property per line, each ending in a line break; NotDefault is not printed.
            var builder = new StringBuilder();

            builder.AppendLine($"ShotNumber: {ShotNumber}");
            builder.AppendLine($"StartPosition: X: {StartPosition.X} Y: {StartPosition.Y}");
            builder.AppendLine($"EndPosition: X: {EndPosition.X} Y: {EndPosition.Y}");
            builder.AppendLine($"DropPosition: X: {DropPosition.X} Y: {DropPosition.Y}");
            builder.AppendLine($"Club: {Club}");
            builder.AppendLine($"LaunchLie: {LaunchLie}");
            builder.AppendLine($"FinalLie: {FinalLie}");
            builder.AppendLine($"ShotResult: {ShotResult}");
            builder.AppendLine($"Distance: {Distance}");
            builder.AppendLine($"ShotsToAdd: {ShotsToAdd}");

            return builder.ToString();
        }
    }
}
