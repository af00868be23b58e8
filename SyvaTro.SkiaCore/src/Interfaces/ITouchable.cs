using System;
using SyvaTro.SkiaCore.Interaction;

namespace SyvaTro.SkiaCore.Interfaces
{
    public interface ITouchable
    {
        /// <summary>
        /// The id stays the same from the press of one finger to its release.
        /// </summary>
        object OnTouch(Guid touchEventId, float x, float y, TouchActionType touchActionType);
    }
}
