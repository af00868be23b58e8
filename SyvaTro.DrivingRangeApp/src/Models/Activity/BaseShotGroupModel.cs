/*
 * Defines the bindable state shared by shot group cards: an Id, a color, and shot count,
 * consistency and score values with their units and localized titles. Each settable property
 * notifies through SetProperty. Derived club models build on it and replace the Id.
 */
using System;
using System.Drawing;
using MvvmCross.ViewModels;
using SyvaTro.DrivingRangeApp.Extensions.Translation;
using SyvaTro.DrivingRangeApp.Resources;

namespace SyvaTro.DrivingRangeApp.Models.Activity
{
    public abstract class BaseShotGroupModel : MvxNotifyPropertyChanged, IPracticeReportCardModel
    {
        /// <summary>
        /// Defaults to the hash of a new Guid, giving each instance an arbitrary int-range Id
        /// unless a subclass or caller sets another.
        /// </summary>
        public long Id { get; set; } = Guid.NewGuid().GetHashCode();

        /// <summary>
        /// Recomputed on each read, passing ShotCount to TranslateFormat both as a number and, as
        /// text, under the "count" key.
        /// </summary>
        public string ShotCountText => Strings.ActivityPracticeResult_ShotSuffix.TranslateFormat(
            ShotCount,
            "count", ShotCount.ToString());

        private int _shotCount;

        public int ShotCount
        {
            get => _shotCount;
            set => SetProperty(ref _shotCount, value);
        }

        private double _consistencyValue;

        public double ConsistencyValue
        {
            get => _consistencyValue;
            set => SetProperty(ref _consistencyValue, value);
        }

        private string _consistencyUnit = string.Empty;

        public string ConsistencyUnit
        {
            get => _consistencyUnit;
            set => SetProperty(ref _consistencyUnit, value);
        }

        /// <summary>
        /// Read from resources once, when the instance is created, as is ScoreTitle.
        /// </summary>
        public string ConsistencyTitle { get; } = Strings.PracticeReport_Card_ConsistencyText;

        private double _scoreValue;

        public double ScoreValue
        {
            get => _scoreValue;
            set => SetProperty(ref _scoreValue, value);
        }

        private string _scoreUnit = string.Empty;

        public string ScoreUnit
        {
            get => _scoreUnit;
            set => SetProperty(ref _scoreUnit, value);
        }

        public string ScoreTitle { get; } = Strings.PracticeReport_Card_ScoreText;

        private Color _color;

        public Color Color
        {
            get => _color;
            set => SetProperty(ref _color, value);
        }
    }
}
