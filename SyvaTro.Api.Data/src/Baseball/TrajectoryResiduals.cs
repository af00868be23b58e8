/*
 * Adds nothing to ExtensibleData; the type exists only as a distinct name for it.
 */
namespace SyvaTro.Api.Data.Baseball
{
    public class TrajectoryResiduals : ExtensibleData
    {
    }
}
