/*
 * Represents one combine target in a test center activity list. It exposes bindable values and
 * titles for target, consistency, score and shot count, plus a TargetId naming the target it
 * shows. UpdateStrokeCollection searches the base's StrokesGrouped for the group whose reference
 * stroke carries that TargetId. It makes that group the selected collection and reloads it in
 * non-normalized form for display.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SyvaTro.DrivingRangeApp.Extensions.Translation;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Practice.Table;

namespace SyvaTro.DrivingRangeApp.ViewModels.Activities {
    public class TestCenterCombineActivityViewModel : BaseActivityViewModel {
        private int _shotCount;
        private string _targetValue;
        private string _targetUnit;
        private double _consistencyValue;
        private double _scoreValue;
        private string _consistencyUnit = string.Empty;
        private string _scoreUnit = string.Empty;

        public string ConsistencyTitle => Resources.Strings.PracticeReport_Card_ConsistencyText;
        public string ScoreTitle => Resources.Strings.PracticeReport_Card_ScoreText;
        /// <summary>
        /// Recomputed on every read from ShotCount, which serves as both the number argument and
        /// the "count" placeholder.
        /// </summary>
        public string ShotCountText => Resources.Strings.ActivityPracticeResult_ShotSuffix.TranslateFormat(ShotCount, new[] { "count", ShotCount.ToString() });

        public string TargetTitle => Resources.Strings.CombineTestCenter_TargetShotGroup_TargetTitle;
        public Guid TargetId { get; set; }

        public double ConsistencyValue { get => _consistencyValue; set => SetProperty(ref _consistencyValue, value); }
        public string ConsistencyUnit { get => _consistencyUnit; set => SetProperty(ref _consistencyUnit, value); }

        public double ScoreValue { get => _scoreValue; set => SetProperty(ref _scoreValue, value); }
        public string ScoreUnit { get => _scoreUnit; set => SetProperty(ref _scoreUnit, value); }


        public int ShotCount { get => _shotCount; set => SetProperty(ref _shotCount, value); }
        /// <summary>
        /// A null backing value reads as an empty string.
        /// </summary>
        public string TargetValue { get => _targetValue ?? string.Empty; set => SetProperty(ref _targetValue, value); }
        public string TargetUnit { get => _targetUnit; set => SetProperty(ref _targetUnit, value); }

        public TestCenterCombineActivityViewModel(Color color, PracticeTableViewCollection strokesGroupedByClub, IReadOnlyList<TMParameter> parameters, IPropertyInfoService propertyInfoService)
            : base(color, strokesGroupedByClub, parameters) {
            // The table uses the info service passed in, so it shows values in the caller's unit
            // system.
            PracticeTablePropertyInfoService = propertyInfoService;
        }

        public void UpdateStrokeCollection() {
            // Each group's reference item must be a TestCenterCombineStrokeWrapper or the cast
            // throws; a null reference item gives a null id. The list keeps the order of
            // StrokesGrouped.
            var ids = StrokesGrouped.Select(sg => ((TestCenterCombineStrokeWrapper)sg.ReferenceItem)?.TargetId).ToList();
            // If no group matches TargetId, the result is null and the method returns without
            // changing the selection.
            var id = ids.FirstOrDefault(id => id == TargetId);

            if (id is null) {
                return;
            }

            // IndexOf returns the first match, so with duplicate target ids the first group wins.
            // Because ids were built in group order, the index points at the matching group.
            var index = ids.IndexOf(id);

            SelectedShotGroupCollection = StrokesGrouped.ElementAt(index);

            if (SelectedShotGroupCollection is null) {
                return;
            }

            // Normalization is switched off before the reload, so each item recomputes its values
            // in raw units.
            SelectedShotGroupCollection.ShowAsNormalized = false;
            foreach (var item in SelectedShotGroupCollection) {
                item.ReloadValues(updateOnly: true);
            }

            SelectedShotGroupCollection.ShowOnlyAveragesIfEmpty = true;
        }
    }
}
