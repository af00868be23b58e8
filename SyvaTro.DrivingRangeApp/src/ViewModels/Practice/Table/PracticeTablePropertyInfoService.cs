/*
 * Decorates another IPropertyInfoService for the practice table. The column keys StrokeNumber,
 * Club and Target get format info built here, with a resource title and the unit "#"; every other
 * key goes to the wrapped service. The nested format info class holds a plain title, short unit
 * and property name, and it returns the title without translating it.
 */
using System.Globalization;
using SyvaTro.Api.Measures;
using SyvaTro.Api.Measures.Golf.Range;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.ViewModels.Practice.Table
{
	public class PracticeTablePropertyInfoService : IPropertyInfoService
	{
		private readonly IPropertyInfoService _propertyInfoService;

		public PracticeTablePropertyInfoService(IPropertyInfoService propertyInfoService)
		{
			_propertyInfoService = propertyInfoService;
		}

		public IMeasurementPropertyFormatInfo GetMeasurementPropertyFormatInfo(string formatInfo)
		{
			// Keys must match exactly and with the same case. For example "Club" gets the
			// Strings.Club title, while "club" falls through to the wrapped service.
			switch (formatInfo)
			{
				case "StrokeNumber":
					return new PracticeTableMeasurementPropertyFormatInfo(Strings.Ball, "#", "StrokeNumber");
				case "Club":
					return new PracticeTableMeasurementPropertyFormatInfo(Strings.Club, "#", "Club");
				case "Target":
					return new PracticeTableMeasurementPropertyFormatInfo(Strings.Target, "#", "Target");
				default:
					return _propertyInfoService.GetMeasurementPropertyFormatInfo(formatInfo);
			}
		}

		private class PracticeTableMeasurementPropertyFormatInfo : MeasurementPropertyFormatInfo<IMeasurement>
		{
			public PracticeTableMeasurementPropertyFormatInfo(string title, string shortUnit, string propertyName) : base()
			{
				this.Title = title;
				this.ShortUnit = shortUnit;
				this.PropertyName = propertyName;
			}

			/// <summary>
			/// Culture, hyphenation and short-title flags are all ignored, and the resource string
			/// passed in as Title is returned as it is.
			/// </summary>
			public override string TranslatedTitle(CultureInfo cultureInfo, bool hyphenated = false, bool isShortTitle = false)
			{
				return this.Title;
			}

			public override string PropertyName { get; }
			public override string ShortUnit { get; }
			public override string Title { get; }
			public override string TitleShort { get; }
		}
	}
}
