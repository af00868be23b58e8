/*
 * A const is copied into calling code at compile time, so changing this value means recompiling
 * the projects that use it.
 */
namespace SyvaTro.Api.Range.Abstractions
{
    public abstract class ApiConstants
    {
        public const string DefaultApiVersion = "1.0";
    }
}
