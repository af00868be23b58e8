using System;

namespace SyvaTro.DrivingRangeApp.Skia.Renderings.Animation.Interfaces
{
    /// <summary>
    /// An animation that the animation controllers advance one step per frame until it is complete.
    /// </summary>
    public interface IBaseAnimation
    {
        Guid AnimationId { get; }

        Action<Guid> OnComplete { get; }

        int TotalSteps { get; }

        void Next();

        bool IsComplete();
    }
}
