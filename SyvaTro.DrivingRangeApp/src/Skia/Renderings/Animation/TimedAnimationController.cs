/*
 * Keeps a set of running animations and advances them one step for each call to Next. Add copies
 * an animation's id, type, step count and its Next, IsComplete and OnComplete members into an
 * AnimationDelegate. Next steps every entry and collects those that report completion, then fires
 * their OnComplete with the id and drops them. Both lists are immutable and are replaced whole
 * under one lock, so HasRunningAnimations reads the count without locking.
 */
using System.Collections.Immutable;
using SyvaTro.DrivingRangeApp.Skia.Renderings.Animation.Interfaces;

namespace SyvaTro.DrivingRangeApp.Skia.Renderings.Animation
{
    public class TimedAnimationController
    {
        private readonly object _lock = new object();
        private ImmutableList<AnimationDelegate> _animations = System.Collections.Immutable.ImmutableList.Create<AnimationDelegate>();
        private ImmutableList<AnimationDelegate> _doneAnimations = System.Collections.Immutable.ImmutableList.Create<AnimationDelegate>();

        public bool HasRunningAnimations => _animations.Count > 0;

        public void Add(IBaseAnimation animation)
        {
            lock (_lock)
            {
                // A null animation is ignored, so callers may pass the result of a lookup that
                // found nothing.
                if (animation == null) return;
                AnimationDelegate animationDelegate = new AnimationDelegate
                {
                    AnimationType = animation.GetType(),
                    AnimationId = animation.AnimationId,
                    Next = animation.Next,
                    IsComplete = animation.IsComplete,
                    OnComplete = animation.OnComplete,
                    TotalSteps = animation.TotalSteps
                };
                _animations = _animations.Add(animationDelegate);
            }
        }

        public void Next()
        {
            lock (_lock)
            {
                _doneAnimations = _doneAnimations.Clear();
                foreach (AnimationDelegate animationDelegate in _animations)
                {
                    // Completion is checked before stepping, so a finished animation still gets
                    // one more Next call in the pass that retires it.
                    if (animationDelegate.IsComplete())
                    {
                        _doneAnimations = _doneAnimations.Add(animationDelegate);
                    }
                    animationDelegate?.Next();
                }

                foreach (AnimationDelegate animationDelegate in _doneAnimations)
                {
                    // Callbacks run while the lock is held; C# locks are reentrant, so a callback
                    // on this thread may still call Add.
                    animationDelegate.OnComplete?.Invoke(animationDelegate.AnimationId);
                    _animations = _animations.Remove(animationDelegate);
                }
            }
        }
    }
}
