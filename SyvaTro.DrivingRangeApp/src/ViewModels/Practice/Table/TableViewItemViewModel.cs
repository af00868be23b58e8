/*
 * Row view model for the practice table that produces one display string per column parameter.
 * StrokeNumber, Club and Target are handled here, and every other column is formatted from the
 * stroke's current measurement. ReloadValues turns the Parameters list into the ValueStrings
 * dictionary the view binds to, and assigning a different list to Parameters triggers it. Edit
 * mode controls the delete button, and the delete command passes the row's stroke to DeleteAction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using SyvaTro.Api.Measures;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using MvvmCross;
using MvvmCross.Commands;

namespace SyvaTro.DrivingRangeApp.ViewModels.Practice.Table
{
	public class TableViewItemViewModel : TableLeafViewModel
	{
		/// <summary>
		/// Carries only a raw number. ToString ignores format and provider and prints Value with
		/// default formatting, which gives an empty string when Value is null.
		/// </summary>
		public class PracticeTableFormattableValue : IFormattableValue
		{
			public double? Value { get; set; }
			public double? FormattedValue { get; }

			public string ToString(string format, IFormatProvider formatProvider)
			{
				return Value.ToString();
			}
		}


		IReadOnlyList<TMParameter> _parameters;

		public override IFormattableValue ValueFor(IMeasurementValueService service, string formatInfoString)
		{
			switch (formatInfoString)
			{
				case "StrokeNumber":
					return new PracticeTableFormattableValue() { Value = ReferenceItem.StrokeNumber };
				case "Club":
					// Club and Target have no numeric value; their text comes only from
					// ValueForFormatted.
					return new PracticeTableFormattableValue() { Value = null };
				case "Target":
					return new PracticeTableFormattableValue() { Value = null };
			default:
					return service.FormattableValueFromMeasurement(ReferenceItem.CurrentMeasurement, ReferenceItem, formatInfoString);
			}
		}

		public override string ValueForFormatted(IMeasurementValueService service, string formatInfoString)
		{
			switch (formatInfoString)
			{
				case "StrokeNumber":
					return RowIdentifier;
				case "Club":
					if (ReferenceItem.Club == null) { return "-"; }
					return ReferenceItem.Club.ShortName;
				case "Target":
					// The session service is resolved from the container on every call, even when
					// Target is null.
					var sessionService = Mvx.IoCProvider.Resolve<ISessionService>();
					if (ReferenceItem.Target == null) { return "-"; }
					return sessionService.GetTitleForTarget(ReferenceItem.Target.Id);
				default:
					return base.ValueForFormatted(service, formatInfoString);
			}
		}

		public void UpdateNormalizeState(bool normalise)
		{
			ReferenceItem.UseNormalizedData = normalise;
		}

		public TableViewItemViewModel()
		{
		}

		public Action<StrokeWrapper> DeleteAction { get; set; }

		public IReadOnlyList<TMParameter> Parameters
		{
			get => _parameters;
			set
			{
				if (value != _parameters)
				{
					_parameters = value;
					ReloadValues();
				}
			}
		}

		public IMeasurementValueService MeasurementValueService { get; set; }

		IDictionary<TMParameter, string> _valueStrings;
		public IDictionary<TMParameter, string> ValueStrings
		{
			get => _valueStrings;
			set => SetProperty(ref _valueStrings, value);
		}

		/// <summary>
		/// With updateOnly set, new strings are written into the existing dictionary, matched by
		/// parameter ID, and parameters with no existing entry are skipped; this requires
		/// ValueStrings from an earlier full reload. Without updateOnly, a new dictionary replaces
		/// ValueStrings.
		/// </summary>
		public void ReloadValues(bool updateOnly = false)
		{
			var dictionary = new Dictionary<TMParameter, string>();
			foreach (var parameter in Parameters)
			{
				var formattedValue = ValueForFormatted(MeasurementValueService, parameter.FormatInfo);
				if (updateOnly)
				{
					var keyValuePair = ValueStrings.FirstOrDefault(vs => vs.Key.ID == parameter.ID);
					if (keyValuePair.Key != null)
					{
						ValueStrings[keyValuePair.Key] = formattedValue;
					}
				}
				else
				{
					dictionary.Add(parameter, formattedValue);
				}

			}

			if (!updateOnly) { ValueStrings = dictionary; }

			// In-place updates never go through SetProperty, so this notification is what makes
			// bindings read the changed values.
			RaisePropertyChanged(() => ValueStrings);
		}

		bool _showDeleteButton;
		public bool ShowDeleteButton
		{
			get => _showDeleteButton;
			set => SetProperty(ref _showDeleteButton, value);
		}

		bool _editModeEnabled;

		public bool EditModeEnabled
		{
			get => _editModeEnabled;
			set
			{
				if (value != _editModeEnabled)
				{
					_editModeEnabled = value;
					// Never show for average leafs
					if (IsAverage)
					{
						ShowDeleteButton = false;
					}
					else
					{
						ShowDeleteButton = _editModeEnabled;
					}

					RaisePropertyChanged(() => EditModeEnabled);
					// ValueStrings is announced as well, so the row's cells bind again when edit
					// mode flips.
					RaisePropertyChanged(() => ValueStrings);
				}
			}
		}

		public IMvxCommand DeleteShotCommand
		{
			get
			{
				// A new command is built on every read. Running it does nothing while DeleteAction
				// is null.
				return new MvxCommand(() => DeleteAction?.Invoke(ReferenceItem));
			}
		}
	}
}
