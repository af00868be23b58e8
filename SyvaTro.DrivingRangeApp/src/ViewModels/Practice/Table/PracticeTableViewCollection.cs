/*
 * Keeps practice strokes in an ordered collection of table sections. Each newly created section is
 * handed the column parameters, services and normalization setting it needs to render rows. A
 * section is set up when a stroke added to the collection turns out to belong to it. The sorting
 * of leaf rows can be swapped for all current sections at once.
 */
using System;
using System.Collections.Generic;
using SyvaTro.DrivingRangeApp.Extensions.Collections;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.ViewModels.Practice.Table
{
	public class PracticeTableViewCollection : OrderedCollection<TableViewOrderedSection>
	{
		private readonly IAverageService _averageService;
		private readonly IMeasurementValueService _measurementValueService;
		private readonly IReadOnlyList<TMParameter> _parameters;
		private readonly ISettingsService _settingsService;
		private readonly IPropertyInfoService _propertyInfoService;

		public PracticeTableViewCollection(
			IAverageService averageService,
			IMeasurementValueService measurementValueService,
			IReadOnlyList<TMParameter> parameters,
			ISettingsService settingsService,
			IPropertyInfoService propertyInfoService)
		{
			_averageService = averageService;
			_measurementValueService = measurementValueService;
			_parameters = parameters;
			_settingsService = settingsService;
			_propertyInfoService = propertyInfoService;
		}

		public override INode<StrokeWrapper> Add(StrokeWrapper item, Action<INode<StrokeWrapper>> beforeAdd = null)
		{
			var added = base.Add(item, beforeAdd);

			// Late initialize all views
			if (added.Parent is TableViewOrderedSection sec && sec.AverageService == null)
			{
				sec.Parameters = _parameters;
				sec.ShowAsNormalized = _settingsService.Normalized;
				sec.AverageService = _averageService;
				sec.MeasurementValueService = _measurementValueService;
				sec.SettingsService = _settingsService;
				sec.PropertyInfoService = _propertyInfoService;
			}

			return added;
		}

		public void ChangeLeafSorting(IComparer<TableViewItemViewModel> newComparer)
		{
			// Only sections already in the collection are changed. Add does not set SortBy, so
			// sections created afterwards keep their own default.
			foreach (var section in this)
			{
				section.SortBy = newComparer;
			}
		}
	}
}
