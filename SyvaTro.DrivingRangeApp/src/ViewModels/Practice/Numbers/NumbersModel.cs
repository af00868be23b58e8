/*
 * Holds the tiles shown on the numbers practice view. Initialize builds one tile per parameter
 * with translated titles, unit and explanatory text. UpdateParameter fills each tile with measured
 * and normalized strings from a stroke and picks which one to show from IsNormalized. Toggling
 * IsNormalized pushes the flag into every tile. Tiles sit in a two-column layout where index
 * modulo 2 gives the column, and selection and swapping work on those indexes. Edits to tiles
 * inside the list raise PropertyChanged for Tiles, since the list itself sends no change events.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using MvvmCross.ViewModels;
using SyvaTro.Api.Measures;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Models.SelectableViews;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using MeasuredProperties = SyvaTro.Api.Measures.Golf.Range.IMeasurement;

namespace SyvaTro.DrivingRangeApp.ViewModels.Practice.Numbers
{
    public class NumbersModel : MvxNotifyPropertyChanged, IPracticeView
    {
        private bool _isNormalized;

        private List<ParameterTile> _tiles;
        private string _rangeImage;

        /// <summary>
        /// Replaces Tiles with a new list, keeping the order of parameters. Any earlier tile state,
        /// values or audio flags are discarded.
        /// </summary>
        public virtual void Initialize(IList<TMParameter> parameters, IPropertyInfoService propertyInfoService)
        {
            var tilesData = new List<ParameterTile>();
            foreach (var parameter in parameters)
            {
                var formatInfo =
                    propertyInfoService.GetMeasurementPropertyFormatInfo(parameter.FormatInfo);

                // Title is translated twice. The second call, with the extra arguments, supplies
                // the short title.
                var parameterTile = new ParameterTile(parameter.ID, parameter.FormatInfo, formatInfo.TranslatedTitle(CultureInfo.CurrentUICulture),
                    formatInfo.TranslatedTitle(CultureInfo.CurrentUICulture, false, true),
                    formatInfo.ShortUnit, GetContentReverse(formatInfo.PropertyName));

                tilesData.Add(parameterTile);
            }

            Tiles = tilesData;
        }

        /// <summary>
        /// Maps a measurement property name to its explanatory text. Null, empty or unknown names
        /// give "-", so only the eight listed properties get real text.
        /// </summary>
        private string GetContentReverse(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                return "-";
            }

            switch (propertyName)
            {
                case nameof(MeasuredProperties.CarryActual):

                    return Strings.CarryActual_Meaning;
                case nameof(MeasuredProperties.Total):

                    return Strings.Total_Meaning;
                case nameof(MeasuredProperties.BallSpeed):

                    return Strings.BallSpeed_Meaning;
                case nameof(MeasuredProperties.MaxHeight):

                    return Strings.MaxHeight_Meaning;
                case nameof(MeasuredProperties.LaunchAngle):

                    return Strings.LaunchAngle_Meaning;
                case nameof(MeasuredProperties.LaunchDirection):

                    return Strings.LaunchDirection_Meaning;
                case nameof(MeasuredProperties.CarrySideActual):

                    return Strings.CarrySideActual_Meaning;
                case nameof(MeasuredProperties.TargetDistance):

                    return Strings.TargetDistance_Meaning;
            }

            return "-";
        }

        public bool IsNormalized
        {
            get => _isNormalized;
            set
            {
                // The callback passed to SetProperty runs only when the value actually changes, so
                // setting the same value does not touch the tiles.
                SetProperty(ref _isNormalized, value, () =>
                {
                    UpdateTileNormalization();
                });
            }
        }


        public List<ParameterTile> Tiles
        {
            get => _tiles;
            set => SetProperty(ref _tiles, value);
        }

        public string RangeImageUrl
        {
            get => _rangeImage;
            set => SetProperty(ref _rangeImage, value);
        }

        public PracticeViewTypes PracticeViewType => PracticeViewTypes.Numbers;

        public void ReloadAudioState(List<string> identifiers)
        {
            // Null tiles are skipped. A null identifier list turns audio off on every tile, and
            // otherwise a tile is on only when its FormatInfo is in the list.
            Tiles?.Where(item => item != null).ForEach(tile =>
            {
                tile.AudioActivated = identifiers != null ? identifiers.Contains(tile.FormatInfo) : false;
            });
        }

        /// <summary>
        /// The indexer throws if columnIndex is out of range. When resetOthers is true, every tile
        /// with a different ParameterId goes back to None.
        /// </summary>
        private void SetState(int columnIndex, ParameterTileState state, bool resetOthers = false)
        {
            var tile = Tiles[columnIndex];

            if (tile == null)
            {
                return;
            }

            tile.State = state;

            if (resetOthers)
            {
                foreach (var otherTile in Tiles.Where(t => t.ParameterId != tile.ParameterId))
                {
                    otherTile.State = ParameterTileState.None;
                }
            }

            RaisePropertyChanged(() => Tiles);
        }

        /// <summary>
        /// For each tile, both values are reset to "-" and then refilled from whichever measurement
        /// the stroke carries. For example, with IsNormalized true and no ProBallMeasurement,
        /// ShownValue becomes "-" even when a measured value exists. A null stroke leaves every
        /// tile at "-".
        /// </summary>
        public void UpdateParameter(StrokeWrapper stroke, IMeasurementValueService measurementValueService)
        {
            Tiles?.ForEach(tile =>
            {
                tile.ResetValues();

                var hasMeasurement = (stroke?.Measurement != null);
                var hasProBallMeasurement = (stroke?.ProBallMeasurement != null);

                if (hasMeasurement)
                {
                    tile.MeasuredValue = measurementValueService.ValueFromMeasurement(
                        stroke.Measurement,
                        stroke,
                        tile.FormatInfo,
                        CultureInfo.CurrentCulture);
                }

                if (hasProBallMeasurement)
                {
                    tile.NormalizedValue = measurementValueService.ValueFromMeasurement(
                        stroke.ProBallMeasurement,
                        stroke,
                        tile.FormatInfo,
                        CultureInfo.CurrentCulture);
                }

                // The non-short-circuit & gives the same result here as &&, since both operands
                // are plain bools.
                if (!IsNormalized & hasMeasurement)
                {
                    tile.ShownValue = tile.MeasuredValue;
                }
                else if (IsNormalized & hasProBallMeasurement)
                {
                    tile.ShownValue = tile.NormalizedValue;
                }
                else
                {
                    tile.ShownValue = "-";
                }
            });
            // A single notification follows the whole loop, not one per tile.
            RaisePropertyChanged(() => Tiles);
        }

        public void OnUnitsChanged(StrokeWrapper lastStroke, IMeasurementValueService measurementValueService,
            IPropertyInfoService propertyInfoService)
        {
            // Values are recomputed before units so both follow the new unit setting. Tiles must
            // be non-null here, because UpdateUnits loops over it directly.
            UpdateParameter(lastStroke, measurementValueService);
            UpdateUnits(Tiles, propertyInfoService);
        }

        private void UpdateUnits(List<ParameterTile> tiles, IPropertyInfoService propertyInfoService)
        {
            foreach (var tile in tiles)
            {
                var formatInfo = propertyInfoService.GetMeasurementPropertyFormatInfo(tile.FormatInfo);
                tile.Unit = formatInfo.ShortUnit;
            }
        }

        /// <summary>
        /// The tile setter reselects ShownValue from its stored strings, so the shown values switch
        /// without a new stroke.
        /// </summary>
        private void UpdateTileNormalization()
        {
            Tiles?.ForEach(tile =>
            {
                tile.Normalized = IsNormalized;
            });
        }

        /// <summary>
        /// Swaps the tile at index with the tile matching parameterTile's ParameterId. For example,
        /// tiles [A, B, C] with SwapToPosition(0, C) become [C, B, A]. A negative index, a null
        /// tile, an unknown tile or no change returns early. An index past the end throws.
        /// </summary>
        public void SwapToPosition(int index, ParameterTile parameterTile)
        {
            if (index < 0 || parameterTile is null)
            {
                return;
            }

            var tile = Tiles.FirstOrDefault(pt => pt.ParameterId == parameterTile.ParameterId);
            if (tile is null)
            {
                return;
            }

            var tileIndex = Tiles.IndexOf(tile);
            if (index == tileIndex)
            {
                return;
            }

            Tiles[tileIndex] = Tiles[index];
            Tiles[index] = tile;

            RaisePropertyChanged(() => Tiles);
        }

        /// <summary>
        /// Only columns 0 and 1 are accepted: the chosen column is selected and all other tiles
        /// reset, then the other column of the pair is disabled.
        /// </summary>
        public void UpdateSelectableParametersState(int columnIndex)
        {
            if (columnIndex < 0 || columnIndex > 1)
            {
                return;
            }

            // The selected tile is set first with resetOthers, and its pair is disabled
            // afterwards. Reversing the order would let the reset wipe the Disabled state. For
            // example, column 0 selects tile 0, sets every other tile to None, then disables tile
            // 1.
            SetState(columnIndex, ParameterTileState.Selected, true);
            SetState(1 - columnIndex, ParameterTileState.Disabled);
        }

        /// <summary>
        /// Returns the layout column of the tile with the same ParameterId. For example, index 3
        /// gives 3 % 2 = 1. Returns -1 for a null tile or one not in the list.
        /// </summary>
        internal int GetColumnIndexForTile(ParameterTile tile)
        {
            if (tile is null)
            {
                return -1;
            }

            var foundTile = Tiles.FirstOrDefault(pt => pt.ParameterId == tile.ParameterId);
            if (foundTile is null)
            {
                return -1;
            }

            return Tiles.IndexOf(foundTile) % 2;
        }
    }
}
