using System;

namespace SyvaTro.DrivingRangeApp.Extensions.Collections
{
    /// <summary>
    /// An item of an ordered node tree, found by its id.
    /// </summary>
    public interface IBaseItem
    {
        Guid Id { get; }
    }
}
