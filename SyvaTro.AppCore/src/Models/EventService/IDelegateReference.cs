using System;

namespace SyvaTro.AppCore.Models.EventService
{
    /// <summary>
    /// A reference to a delegate, which may hold its target only weakly.
    /// </summary>
    public interface IDelegateReference
    {
        /// <summary>
        /// The delegate, or null once its target has been collected.
        /// </summary>
        Delegate Target { get; }
    }
}
