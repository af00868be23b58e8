/*
 * Represents one table row for a stroke, wrapping a StrokeWrapper as ReferenceItem. The row label
 * is the stroke number, or a short label for average and consistency rows. The displayed Value
 * comes from FormatValueFunc, which must be set before Value is read. ValueFormatChanged can be
 * attached to a format-change event to refresh it. The two formatting helpers delegate to
 * IMeasurementValueService. Average rows use the averaging path.
 */
using System;
using System.Globalization;
using SyvaTro.Api.Measures;
using SyvaTro.DrivingRangeApp.Extensions.Collections;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.ViewModels.Bases
{
    public class TableLeafViewModel : BaseLeaf<StrokeWrapper>
    {

        public virtual Guid Id => ReferenceItem.Id;
        public virtual bool IsAverage { get; set; }
        public virtual bool IsConsistency { get; set; }

        /// <summary>
        /// For example, a normal row for stroke 7 shows "7". An average row shows the consistency
        /// label if IsConsistency is true, or the average label otherwise. IsConsistency is ignored
        /// on normal rows.
        /// </summary>
        public virtual string RowIdentifier
        {
            get
            {
                if (!IsAverage)
                    return ReferenceItem.StrokeNumber.ToString();
                return IsConsistency ? Strings.Consistency_short : Strings.Average_short;
            }
        }

        public virtual Func<StrokeWrapper, string> FormatValueFunc { get; set; }

        /// <summary>
        /// Invoking a null FormatValueFunc throws, so it must be assigned before any binding reads
        /// Value.
        /// </summary>
        public virtual string Value => FormatValueFunc.Invoke(ReferenceItem);

        public virtual void ValueFormatChanged(object sender, EventArgs args)
        {
            RaisePropertyChanged(() => Value);
        }

        /// <summary>
        /// Both paths use the current UI culture. Average rows also pass IsConsistency through to
        /// the service.
        /// </summary>
        public virtual string ValueForFormatted(IMeasurementValueService service, string formatInfoString)
        {
            return IsAverage ? 
                service.ValueFromAvgMeasurement(
                    ReferenceItem.CurrentMeasurement, 
                    ReferenceItem, 
                    formatInfoString, 
                    CultureInfo.CurrentCulture, IsConsistency) : 
                service.ValueFromMeasurement(
                    ReferenceItem.CurrentMeasurement, 
                    ReferenceItem, 
                    formatInfoString, 
                    CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Unlike ValueForFormatted, this makes no distinction for average rows and passes no
        /// culture.
        /// </summary>
        public virtual IFormattableValue ValueFor(IMeasurementValueService service, string formatInfoString)
        {
            return service.FormattableValueFromMeasurement(
                ReferenceItem.CurrentMeasurement, 
                ReferenceItem, 
                formatInfoString);
        }
    }
}
