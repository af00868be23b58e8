/*
 * Turns a hole's ordered shots into map labels: numbered shot indicators with club, distance and
 * penalty sub-labels, plus finish labels for putts, gimmes, hole-outs and concede or pickup
 * endings. Shots whose result is exactly Mulligan are dropped first, then each Create step appends
 * to one shared list in a fixed order. That order matters: the hole-out step removes the most
 * recently added label, and the rehit step searches earlier labels by position. The result is
 * sorted by shot number, and because LINQ ordering is stable, labels that share a number keep the
 * order they were added in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;
using SyvaTro.AppCore.Golf;

namespace SyvaTro.AppCore.Golf.Renderings.CourseReports
{
    public static class ShotLabelGenerator
    {
        public static IOrderedEnumerable<ShotLabel> GetLabels(IOrderedEnumerable<Shot> shots,
            SKPoint pinPosition,
            Func<int, string> puttStringFunc,
            Func<int, string> shotStringFunc,
            string unit = "YDS",
            string drop = "DROP",
            string rehit = "REHIT",
            string toFinish = "TO FINISH",
            string autoPutt = "Auto",
            string manualPutt = "Manual",
            string pickup = "PICKUP",
            string concede = "CONCEDE",
            int rehitPenalty = 1,
            int dropPenalty = 1)
        {
            var nonMulliganShots = shots.Where(s => s.ShotResult != "Mulligan").ToList();
            var labels = new List<ShotLabel>();

            CreateRegularLabels(unit, drop, dropPenalty, nonMulliganShots, labels);

            CreateRehitLabels(unit, rehit, rehitPenalty, nonMulliganShots, labels);

            CreatePuttLabels(nonMulliganShots, pinPosition, puttStringFunc, autoPutt, manualPutt, nonMulliganShots, labels);

            CreateGimmeLabels(pinPosition, puttStringFunc, shotStringFunc, toFinish, nonMulliganShots, labels);

            CreateHoleOutLabels(pinPosition, puttStringFunc, shotStringFunc, toFinish, nonMulliganShots, labels);

            CreateConcedePickupLabels(toFinish, pickup, concede, nonMulliganShots, labels);

            return labels.OrderBy(l => l.ShotNumber);
        }

        private static void CreateConcedePickupLabels(string toFinish, string pickup, string concede,
            List<Shot> nonMulliganShots, List<ShotLabel> labels)
        {
            // Over a list of Shot values, LastOrDefault returns a default Shot, not null, when
            // nothing matches, so the label is added only when NotDefault also holds; the text is
            // pickup only for a result exactly equal to Pickup, and concede for anything else that
            // matched.
            Shot? lastConcedePickup = nonMulliganShots.LastOrDefault(s => s.ShotResult.Contains("Concede") || s.ShotResult.Contains("Pickup"));
            if (lastConcedePickup != null)
            {
                if (lastConcedePickup.Value.NotDefault)
                {
                    var endPosLabel = ShotLabel.ForFinish(lastConcedePickup.Value.EndPosition, lastConcedePickup.Value.ShotNumber,
                        lastConcedePickup.Value.ShotResult == "Pickup" ? pickup : concede, toFinish);
                    labels.Add(endPosLabel);
                }
            }
        }

        private static void CreateHoleOutLabels(in SKPoint pinPosition, Func<int, string> puttStringFunc,
            Func<int, string> shotStringFunc,
            string toFinish, List<Shot> nonMulliganShots, List<ShotLabel> labels)
        {
            Shot? lastHoleOut = nonMulliganShots.LastOrDefault(s => s.ShotResult.Contains("HoleOut"));
            if (lastHoleOut != null)
            {
                if (lastHoleOut.Value.NotDefault)
                {
                    // TakeLast(2).First() is the second-to-last shot, or the only shot when there
                    // is one; its final lie picks the putt or shot wording, always for a count of
                    // one.
                    var putt = nonMulliganShots.TakeLast(2).First();
                    var func = putt.FinalLie == "Green" ? puttStringFunc : shotStringFunc;
                    var text = func(1);

                    // With more than one label, the most recently added one is removed so that the
                    // hole-out finish label takes its place; with zero or one label nothing is
                    // removed.
                    if (labels.Count > 1)
                    {
                        labels.RemoveAt(labels.Count - 1);
                    }
                    labels.Add(ShotLabel.ForFinish(pinPosition, lastHoleOut.Value.ShotNumber, text, toFinish));
                }
            }
        }

        private static void CreateRehitLabels(string unit, string rehit, int rehitPenalty, List<Shot> nonMulliganShots,
            List<ShotLabel> labels)
        {
            // Matches any result containing Rehit, while the regular step skips only results
            // exactly equal to Rehit.
            var rehitShots = nonMulliganShots.Where(s => s.ShotResult.Contains("Rehit")).ToArray();
            AddSubLabelLabels(rehitShots, labels, rehit, unit, rehitPenalty);
        }

        private static void CreateGimmeLabels(in SKPoint pinPosition, Func<int, string> puttStringFunc,
            Func<int, string> shotStringFunc, string toFinish, List<Shot> nonMulliganShots,
            List<ShotLabel> labels)
        {
            Shot? lastGimme = nonMulliganShots.LastOrDefault(s => s.ShotResult.Contains("Gimme"));
            if (lastGimme != null)
            {
                if (lastGimme.Value.NotDefault)
                {
                    var putt = nonMulliganShots.TakeLast(2).First();
                    var func = putt.FinalLie == "Green" ? puttStringFunc : shotStringFunc;
                    // Wording comes from the second-to-last shot's final lie, as in the hole-out
                    // step, but the count is the gimme shot's ShotsToAdd.
                    var text = func(lastGimme.Value.ShotsToAdd);
                    labels.Add(ShotLabel.ForFinish(pinPosition, lastGimme.Value.ShotNumber, text, toFinish));
                }
            }
        }

        private static void CreatePuttLabels(List<Shot> shots, in SKPoint pinPosition, Func<int, string> puttStringFunc,
            string autoPutt, string manualPutt, List<Shot> nonMulliganShots, List<ShotLabel> labels)
        {
            // All putts add up into one label, e.g. putts with ShotsToAdd 1 and 2 give
            // puttStringFunc(3); the label is placed on the last shot in the list and marked auto
            // or manual from that shot's result.
            var putts = nonMulliganShots.Where(s => s.ShotResult.Contains("Putt")).ToArray();
            if (putts.Length != 0)
            {
                var lastPutt = shots.Last();
                var sumPutts = putts.Sum(s => s.ShotsToAdd);
                var shotIndicatorString = puttStringFunc(sumPutts);
                labels.Add(ShotLabel.ForFinish(pinPosition, lastPutt.ShotNumber, shotIndicatorString,
                    lastPutt.ShotResult.Contains("Auto") ? autoPutt : manualPutt));
            }
        }

        private static void CreateRegularLabels(in string unit, in string drop, int dropPenalty,
            List<Shot> nonMulliganShots, List<ShotLabel> labels)
        {
            // A drop's penalty shows on the label of the next non-rehit shot: with shots 1 (Drop)
            // and 2, label 2 gets DROP +1 and label 1 gets none.
            bool addDropPenalty = false;
            for (var i = 0; i < nonMulliganShots.Count; i++)
            {
                var shot = nonMulliganShots[i];
                if (shot.ShotResult != "Rehit")
                {
                    // Distance is truncated, not rounded, so 152.9 shows as 152.
                    labels.Add(new ShotLabel(ShotLabelType.ShotIndicator, shot.StartPosition, shot.ShotNumber,
                        $"{shot.ShotNumber}",
                        string.Empty, shot.Club, $"{(int) shot.Distance}", unit,
                        addDropPenalty ? $"{drop} +{dropPenalty}" : string.Empty, null));
                    addDropPenalty = shot.ShotResult == "Drop";
                }
            }
        }

        private static void AddSubLabelLabels(Shot[] shots, List<ShotLabel> labels, string type, string unit, int penalty)
        {
            if (shots.Length == 0)
            {
                return;
            }
            // All plain labels are added before any sub-label is stacked, so AddSubLabel can find
            // each rehit shot's own label by its number.
            foreach (var shot in shots)
            {
                labels.Add(new ShotLabel(ShotLabelType.ShotIndicator, shot.StartPosition, shot.ShotNumber,
                    $"{shot.ShotNumber}",
                    string.Empty, shot.Club, $"{(int) shot.Distance}", unit, string.Empty, null));
            }
            foreach (var shot in shots)
            {
                AddSubLabel(shot.ShotNumber, shot.StartPosition, labels, type, penalty);
            }
        }

        private static void AddSubLabel(int shotNumber, SKPoint point, List<ShotLabel> labels, string labelText, int penalty)
        {
            // The shot's own label is the first with its number; firstMatch is the earliest label
            // at the same start position, which may belong to a different shot, and it carries the
            // stacked penalty text.
            var dropLabel = labels.First(l => l.ShotNumber == shotNumber);
            var dropLabelIndex = labels.IndexOf(dropLabel);
            if (!labels.Any(l => l.Position == point))
            {
                return;
            }

            var firstMatch = labels.First(l => l.Position == point);
            var firstMatchIndex = labels.IndexOf(firstMatch);
            // The stack text grows with each repeat: an empty sub-label becomes REHIT +1 with a
            // new stack id, REHIT +1 becomes REHIT +1 (2x), and REHIT +1 (2x) becomes REHIT +1
            // (3x), keeping the existing stack id.
            if (string.IsNullOrEmpty(firstMatch.SubLabel))
            {
                var stackId = Guid.NewGuid().ToString();
                var subLabel = $"{labelText} +{penalty}";
                UpdateSubLabel(labels, subLabel, dropLabel, dropLabelIndex, firstMatch, firstMatchIndex, stackId);
            }
            else if (firstMatch.SubLabel.EndsWith("x)", StringComparison.OrdinalIgnoreCase))
            {
                var firstMatchSubLabel = firstMatch.SubLabel;
                var firstMatchStartIndex = firstMatchSubLabel.IndexOf("(") + 1;
                var firstMatchEndIndex = firstMatchSubLabel.IndexOf("x)");
                var firstMatchPenaltyValueText = firstMatchSubLabel.Substring(firstMatchStartIndex, firstMatchEndIndex - firstMatchStartIndex);
                // If the count between the parentheses does not parse, the previous sub-label text
                // is written back unchanged.
                if (int.TryParse(firstMatchPenaltyValueText, out var firstMatchPenaltyValue))
                {
                    firstMatchSubLabel = $"{labelText} +{penalty} ({++firstMatchPenaltyValue}x)";
                }
                UpdateSubLabel(labels, firstMatchSubLabel, dropLabel, dropLabelIndex, firstMatch, firstMatchIndex, firstMatch.StackId);
            }
            else
            {
                UpdateSubLabel(labels, $"{labelText} +{penalty} (2x)", dropLabel, dropLabelIndex, firstMatch, firstMatchIndex, firstMatch.StackId);
            }
        }

        private static void UpdateSubLabel(List<ShotLabel> labels, string subLabel, ShotLabel dropLabel, int labelIndex,
            ShotLabel firstMatch, int firstMatchIndex, string stackId)
        {
            // The updated first match is written back at its index, and the shot's own label gets
            // the same stack id; when both are the same label, the fresh copy is used so the new
            // sub-label is not overwritten by the stale one.
            firstMatch = ShotLabel.UpdateSubLabel(firstMatch, subLabel, stackId);
            labels[firstMatchIndex] = firstMatch;
            labels[labelIndex] = ShotLabel.UpdateStackId(labelIndex == firstMatchIndex ? firstMatch : dropLabel, stackId);
        }
    }
}
