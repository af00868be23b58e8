/*
 * Immutable description of one shot's panel content and ball position. The static helpers build
 * finish and alert variants and, since the properties have no setters, return copies with the
 * sub-label or stack id replaced.
 */
#nullable enable

using SkiaSharp;
using System;

namespace SyvaTro.AppCore.Golf.Renderings.CourseReports {
    /// <summary>
    /// Struct that defines a ShotInfoPanel
    /// Currently used in the groups renderer, where one of the
    /// ShotInfoPanels can be defined with a "SubLabel"
    /// </summary>
    public struct ShotLabel {
        public ShotLabelType Type { get; }
        public SKPoint Position { get; }
        public int ShotNumber { get; }
        public string ShotIndicator { get; }
        public string ShotIndicatorString { get; }
        public string Club { get; }
        public string Distance { get; }
        public string DistanceUnit { get; }
        public string SubLabel { get; }
        /// <summary>
        /// Never null, because the constructor stores an empty string when no stack id is given.
        /// </summary>
        public string StackId { get; }

        public ShotLabel(ShotLabelType type, SKPoint position, int shotNumber, string shotIndicator, string shotIndicatorString, string club, string distance, string distanceUnit, string subLabel, string? stackId = null) {
            Type = type;
            Position = position;
            ShotNumber = shotNumber;
            ShotIndicator = shotIndicator;
            ShotIndicatorString = shotIndicatorString;
            Club = club;
            Distance = distance;
            DistanceUnit = distanceUnit;
            SubLabel = subLabel;
            StackId = stackId ?? string.Empty;
        }

        /// <summary>
        /// A finish label has the indicator "F", no club, distance or unit, and carries its text in
        /// SubLabel.
        /// </summary>
        public static ShotLabel ForFinish(SKPoint position, int shotNumber, string shotIndicatorString, string finishLabel) {
            return new ShotLabel(ShotLabelType.FinishIndicator, position, shotNumber, "F", shotIndicatorString, string.Empty, string.Empty, string.Empty, finishLabel);
        }

        /// <summary>
        /// An alert uses shot number 0 and a warning-sign indicator, with club, distance, unit and
        /// sub-label empty.
        /// </summary>
        public static ShotLabel ForAlert(SKPoint position, string shotIndicatorString) {
            return new ShotLabel(ShotLabelType.Alert, position, 0, "⚠", shotIndicatorString, string.Empty, string.Empty, string.Empty, string.Empty);
        }

        /// <summary>
        /// Returns a copy with both the sub-label and the stack id replaced; a null stack id is
        /// stored as an empty string.
        /// </summary>
        public static ShotLabel UpdateSubLabel(ShotLabel shotLabel, string subLabel, string stackId) {
            return new ShotLabel(shotLabel.Type, shotLabel.Position, shotLabel.ShotNumber, shotLabel.ShotIndicator, shotLabel.ShotIndicatorString, shotLabel.Club, shotLabel.Distance, shotLabel.DistanceUnit, subLabel, stackId);
        }

        /// <summary>
        /// Returns a copy with only the stack id changed.
        /// </summary>
        public static ShotLabel UpdateStackId(ShotLabel shotLabel, string stackId){
            return new ShotLabel(shotLabel.Type, shotLabel.Position, shotLabel.ShotNumber, shotLabel.ShotIndicator, shotLabel.ShotIndicatorString, shotLabel.Club, shotLabel.Distance, shotLabel.DistanceUnit, shotLabel.SubLabel, stackId);
        }

        /// <summary>
        /// Writes every property on its own line.
        /// </summary>
        public override string ToString() {
            var sb = new System.Text.StringBuilder();
            sb.AppendLine($"ShotNumber: {ShotNumber}");
            sb.AppendLine($"Type: {Type}");
            sb.AppendLine($"Position: X: {Position.X} Y: {Position.Y}");
            sb.AppendLine($"Club: {Club}");
            sb.AppendLine($"ShotIndicator: {ShotIndicator}");
            sb.AppendLine($"ShotIndicatorString: {ShotIndicatorString}");
            sb.AppendLine($"Distance: {Distance}");
            sb.AppendLine($"DistanceUnit: {DistanceUnit}");
            sb.AppendLine($"SubLabel: {SubLabel}");
            sb.AppendLine($"StackId: {StackId}");
            return sb.ToString();
        }
    }

}
