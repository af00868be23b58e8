/*
 * Looks up column format info for the pro table in a given MeasurementFormatInfo. With the
 * parameterless constructor, _formatInfo stays null and lookups use Formatting.Current instead.
 */
using SyvaTro.Api.Measures;
using SyvaTro.Api.Measures.Golf;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using IGolfMeasurement = SyvaTro.Api.Measures.Golf.IMeasurement;

namespace SyvaTro.DrivingRangeApp.ViewModels.Practice.Table
{
	public class ProTablePropertyInfoService : IPropertyInfoService
	{
		private readonly MeasurementFormatInfo<IGolfMeasurement> _formatInfo;

		public ProTablePropertyInfoService()
		{
		}

		public ProTablePropertyInfoService(MeasurementFormatInfo<IGolfMeasurement> formatInfo)
		{
			_formatInfo = formatInfo;
		}

		public IMeasurementPropertyFormatInfo GetMeasurementPropertyFormatInfo(string formatInfo)
		{
			// The null check runs on every call, so the fallback uses whatever Formatting.Current
			// is at that moment.
			if (_formatInfo == null)
			{
				return Formatting.Current[formatInfo];
			}
			return _formatInfo[formatInfo];
		}
	}
}
