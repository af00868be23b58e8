/*
 * Practice table collection that groups strokes by target. A stroke joins an existing node only
 * when its TargetId equals the TargetId of that node's reference stroke. All section setup comes
 * from the base class.
 */
using SyvaTro.DrivingRangeApp.Extensions.Collections;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using System.Collections.Generic;
using System;

namespace SyvaTro.DrivingRangeApp.ViewModels.Practice.Table
{
	public class TestCenterCombineTableViewCollection : PracticeTableViewCollection
	{
		public override Func<INode<StrokeWrapper>, StrokeWrapper, bool> Grouping { get; protected set; } = (nodeStrokeWrapper, strokeWrapper) =>
		{
			// Both sides must be TestCenterCombineStrokeWrapper; any other type becomes null here,
			// and reading TargetId then throws.
			var leftItem = (nodeStrokeWrapper.ReferenceItem as TestCenterCombineStrokeWrapper)!;
			var rightItem = strokeWrapper as TestCenterCombineStrokeWrapper;

			return leftItem.TargetId == rightItem.TargetId;
		};

		public TestCenterCombineTableViewCollection(
			IAverageService averageService,
			IMeasurementValueService measurementValueService,
			IReadOnlyList<TMParameter> parameters,
			ISettingsService settingsService,
			IPropertyInfoService propertyInfoService) : base(averageService, measurementValueService, parameters, settingsService, propertyInfoService)
		{ }
	}

}
