using SyvaTro.Api.Measures;

namespace SyvaTro.AppCore.Services.Interfaces
{
    /// <summary>
    /// Gives the measurement formats in use, keyed by property name.
    /// </summary>
    public interface IFormatting<T>
    {
        MeasurementFormatInfo<T> Current { get; }
    }
}
