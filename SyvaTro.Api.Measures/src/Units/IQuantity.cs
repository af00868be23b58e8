namespace SyvaTro.Api.Measures.Units
{
    /// <summary>
    /// Implemented by the marker types that name a quantity, such as Length or Time.
    /// </summary>
    public interface IQuantity
    {
    }
}
