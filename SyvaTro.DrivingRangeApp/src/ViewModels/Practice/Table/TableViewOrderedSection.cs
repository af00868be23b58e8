/*
 * Holds one table section's ordered rows plus two derived rows, average and consistency, and a
 * per-parameter unit map. The owner sets the services and Parameters before these are read,
 * because ReloadUnits and the derived-row getters use them. Each read of AverageItem or
 * ConsistencyItem asks IAverageService for fresh values and refreshes a cached row. If anything in
 * that getter throws, it returns a new empty row instead, and the cache is left as it was.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using SyvaTro.Api.Measures;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.DrivingRangeApp.Extensions.Collections;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.ViewModels.Practice.Table
{
	public class TableViewOrderedSection : OrderedCollectionAsViewModel<TableViewItemViewModel>
	{
		public Guid Id { get; set; }

		public bool ShowOnlyAveragesIfEmpty { get; set; } = false;

		private bool _showAsNormalized = false;
		public bool ShowAsNormalized
		{
			get => _showAsNormalized;
			set => SetProperty(ref _showAsNormalized, value);
		}

		private bool _editModeEnabled;

		public bool EditModeEnabled
		{
			get => _editModeEnabled;
			set => SetProperty(ref _editModeEnabled, value);
		}

		IDictionary<TMParameter, string> _unitStrings;

		/// <summary>
		/// ReloadUnits assigns a new dictionary each time, so SetProperty sees a new reference and
		/// raises a change notification on every reload.
		/// </summary>
		public IDictionary<TMParameter, string> UnitStrings
		{
			get => _unitStrings;
			set => SetProperty(ref _unitStrings, value);
		}

		/// <summary>
		/// Throws if Parameters or PropertyInfoService is still null, that is, before the owning
		/// collection has set up the section.
		/// </summary>
		public void ReloadUnits()
		{
			var dictionary = new Dictionary<TMParameter, string>();
			foreach (var parameter in this.Parameters)
			{
				var formatInfo = this.PropertyInfoService.GetMeasurementPropertyFormatInfo(parameter.FormatInfo);
				// Add throws if two entries in Parameters are equal keys; nothing here catches
				// that.
				dictionary.Add(parameter, formatInfo.ShortUnit);
			}
			UnitStrings = dictionary;
		}

		public bool IsLanguageChanged { get; set; }

		/// <summary>
		/// The property value itself does not change; raising the notification makes bound views
		/// read their text again after a language switch.
		/// </summary>
		public void LanguageChanged()
		{
			RaisePropertyChanged(() => this.IsLanguageChanged);
		}

		public ISettingsService SettingsService { get; set; }
		public IAverageService AverageService { get; set; }
		public IMeasurementValueService MeasurementValueService { get; set; }
		public IPropertyInfoService PropertyInfoService { get; set; }
		/// <summary>
		/// Plain property: setting it does not update rows that already exist, and the derived rows
		/// pick it up on their next get.
		/// </summary>
		public IReadOnlyList<TMParameter> Parameters { get; set; }

		TableViewItemViewModel _averageItem;

		public TableViewItemViewModel AverageItem
		{
			get
			{
				try
				{
					// Rebuilt on every get, so the row always shows the current averages, grouped
					// by this section's club unless UsedGroupedAverages is false.
					var averages = UsedGroupedAverages ? AverageService?.GetGroupedAverages(this.ReferenceItem.Club) : AverageService?.GetAverages();
					// A null service or a null result gives a stroke with no measurements and
					// normalization off.
					var strokeWrapper = averages == null
						? new StrokeWrapper(false, null, null)
						: new StrokeWrapper(SettingsService.Normalized, averages.AverageMeasurement, averages.NormalizedAverageMeasurement);

					// The same row instance is reused so bindings keep their target; only its
					// stroke and parameters are replaced.
					if (_averageItem == null)
					{
						// Parameters is set last because its setter runs ReloadValues, which needs
						// the service and stroke above. A null Parameters matches the initial
						// null, so no reload happens then.
						_averageItem = new TableViewItemViewModel
						{
							IsAverage = true,
							MeasurementValueService = MeasurementValueService,
							ReferenceItem = strokeWrapper,
							Parameters = Parameters
						};
					}
					else
					{
						_averageItem.ReferenceItem = strokeWrapper;
						_averageItem.Parameters = Parameters;
						// Called explicitly because the Parameters setter skips reloading when the
						// same list is assigned again, yet the stroke has changed.
						_averageItem.ReloadValues();
					}

					return _averageItem;
				}
				catch (Exception)
				{
					// This row is not cached, so each failing get returns a new instance.
					return new TableViewItemViewModel
					{
						IsAverage = true,
						MeasurementValueService = MeasurementValueService,
						ReferenceItem = new StrokeWrapper(false, null, null),
						Parameters = Parameters
					};
				}
			}
			// The next get reuses and refreshes whatever instance was assigned here.
			set => _averageItem = value;
		}

		TableViewItemViewModel _consistencyItem;

		public TableViewItemViewModel ConsistencyItem
		{
			get
			{
				try
				{
					// Same pattern as AverageItem, but built from the consistency measurements and
					// flagged IsConsistency.
					var averages = UsedGroupedAverages ? AverageService?.GetGroupedAverages(this.ReferenceItem.Club) : AverageService?.GetAverages();
					var strokeWrapper = averages == null
						? new StrokeWrapper(false, null, null)
						: new StrokeWrapper(SettingsService.Normalized, averages.ConsistencyMeasurement, averages.NormalizedConsistencyMeasurement);

					if (_consistencyItem == null)
					{
						_consistencyItem = new TableViewItemViewModel
						{
							IsAverage = true,
							IsConsistency = true,
							MeasurementValueService = MeasurementValueService,
							ReferenceItem = strokeWrapper,
							Parameters = Parameters
						};
					}
					else
					{
						_consistencyItem.ReferenceItem = strokeWrapper;
						_consistencyItem.Parameters = Parameters;
						_consistencyItem.ReloadValues();
					}

					return _consistencyItem;
				}
				catch (Exception)
				{
					return new TableViewItemViewModel
					{
						IsAverage = true,
						IsConsistency = true,
						MeasurementValueService = MeasurementValueService,
						ReferenceItem = new StrokeWrapper(false, null, null),
						Parameters = Parameters
					};
				}
			}
			set => _consistencyItem = value;
		}

		public override INode<StrokeWrapper> Add(StrokeWrapper item, Action<INode<StrokeWrapper>> beforeAdd = null)
		{
			// The cast yields null if the base returns a node that is not a
			// TableViewItemViewModel.
			return base.Add(item, beforeAdd) as TableViewItemViewModel;
		}

		public override IComparer<TableViewItemViewModel> SortBy
		{
			get => base.SortBy;
			set
			{
				base.SortBy = value;
				// Assigning a comparer re-sorts the existing rows right away.
				base.SortInPlace(base.SortBy);
			}
		}

		/// <summary>
		/// When true, both derived-row getters read ReferenceItem.Club. If that throws, the getters
		/// return their empty fallback rows.
		/// </summary>
		public bool UsedGroupedAverages { get; set; } = true;
	}
}
