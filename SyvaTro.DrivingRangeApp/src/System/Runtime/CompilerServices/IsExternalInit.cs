/*
 * Lets the compiler emit init-only setters on frameworks lacking this type.
 */
namespace System.Runtime.CompilerServices
{
    public class IsExternalInit { }
}
