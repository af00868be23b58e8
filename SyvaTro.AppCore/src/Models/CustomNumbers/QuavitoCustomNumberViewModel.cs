using System;

namespace SyvaTro.AppCore.Models.CustomNumbers
{
    /// <summary>
    /// Pairs a property's format details with an optional function that turns a T into the
    /// displayed number text.
    /// </summary>
    public class QuavitoCustomNumberViewModel<T>
    {
        #region Properties

        /// <summary>
        /// Gets the <see cref="QuavitoMeasurementPropertyFormatInfo"/> associated with the respective <see cref="QuavitoCustomNumberViewModel{T}"/>.
        /// </summary>
        public QuavitoMeasurementPropertyFormatInfo PropertyFormatInfo { get; }

        /// <summary>
        /// Gets a <see cref="Func{T, String}"/> to execute in order to calculate the number value.
        /// </summary>
        public Func<T, string> NumberValueComputingFunc { get; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// numberValueComputingFunc defaults to null, so NumberValueComputingFunc may be null and
        /// callers must check before invoking it.
        /// </summary>
        public QuavitoCustomNumberViewModel(QuavitoMeasurementPropertyFormatInfo propertyFormatInfo, Func<T, string> numberValueComputingFunc = default)
        {
            PropertyFormatInfo = propertyFormatInfo;

            NumberValueComputingFunc = numberValueComputingFunc;
        }

        #endregion Constructors
    }
}
