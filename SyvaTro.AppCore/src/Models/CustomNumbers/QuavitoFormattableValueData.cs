/*
 * Immutable pair, created only inside this assembly, carrying a formattable value together with a
 * flag telling whether it is formattable.
 */
using SyvaTro.Api.Measures;

namespace SyvaTro.AppCore.Models.CustomNumbers
{
    public class QuavitoFormattableValueData
    {
        #region Properties

        public bool IsFormattable { get; }
        
        public IFormattableValue FormattableValue { get; }

        #endregion Properties

        #region Constructors

        internal QuavitoFormattableValueData(bool isFormattable, IFormattableValue formattableValue)
        {
            IsFormattable = isFormattable;
            FormattableValue = formattableValue;
        }

        #endregion Constructors
    }
}
