/*
 * Runs animations in one queue per concrete animation class, and each Next call advances only the
 * head of every queue. Animations of the same class therefore play one after another, while
 * different classes play side by side. Add wraps each animation in an AnimationDelegate bound to
 * its methods and registers it with the debug view. Next dequeues completed heads, reports them
 * through OnComplete and drops queues that have become empty.
 */
using System;
using System.Collections.Generic;
using SyvaTro.DrivingRangeApp.Skia.Renderings.Animation.Interfaces;

namespace SyvaTro.DrivingRangeApp.Skia.Renderings.Animation
{
    public class AnimationDelegate
    {
        public Guid AnimationId { get; set; }
        public Type AnimationType { get; set; }
        public Action Next { get; set; }
        public Func<bool> IsComplete { get; set; }
        public Action<Guid> OnComplete { get; set; }
        public int TotalSteps { get; set; }
    }

    public class QueuedAnimationController
    {
        public AnimationDebugView AnimationControllerDebugView = new AnimationDebugView();
        
        public float Fps { get; set; }

        private Dictionary<Type, Queue<AnimationDelegate>> Animations = new Dictionary<Type, Queue<AnimationDelegate>>();
        private List<Type> _doneAnimationTypes = new List<Type>();

        /// <summary>
        /// True while any type still has a queue, because empty queues are removed at the end of
        /// Next.
        /// </summary>
        public bool HasRunningAnimations => Animations.Count > 0;

        public bool HasAnimation(Type animationType)
        {
            return Animations.ContainsKey(animationType);
        }

        /// <summary>
        /// Fps multiplied by seconds. At 60 fps, 0.5 seconds gives 30 steps.
        /// </summary>
        public int ToSteps(float seconds) => (int) Math.Round(Fps * seconds);

        public void Add(IBaseAnimation animation)
        {
            // The runtime class is the key, so two instances of one class share a queue.
            var animationType = animation.GetType();

            if (!Animations.TryGetValue(animationType, out var queue))
            {
                queue = new Queue<AnimationDelegate>();
                Animations.Add(animation.GetType(), queue);
            }
            var @delegate = new AnimationDelegate
            {
                AnimationType = animation.GetType(),
                AnimationId = animation.AnimationId,
                Next = animation.Next,
                IsComplete = animation.IsComplete,
                OnComplete = animation.OnComplete,
                TotalSteps = animation.TotalSteps
            };
            
            queue.Enqueue(@delegate);
            AnimationControllerDebugView.AddAnimation(@delegate);
        }

        public void Next()
        {
            _doneAnimationTypes.Clear();
            // Types whose queues emptied are collected and removed after the loop, because
            // removing from the dictionary while enumerating it would throw.
            foreach (var kvp in Animations)
            {
                var nextInQueue = kvp.Value.Peek();
                if (nextInQueue.IsComplete())
                {
                    var animation = kvp.Value.Dequeue();
                    AnimationControllerDebugView.RemoveAnimation(animation);
                    if (kvp.Value.Count == 0)
                    {
                        _doneAnimationTypes.Add(kvp.Key);
                    }
                    nextInQueue.OnComplete?.Invoke(nextInQueue.AnimationId);
                }
                // This advances the animation peeked at the start of this pass, so a newly exposed
                // head first advances on the following call.
                nextInQueue.Next();
                AnimationControllerDebugView.Update(nextInQueue);
            }

            foreach (var type in _doneAnimationTypes)
            {
                Animations.Remove(type);
            }
        }
        
        public void Clear()
        {
            AnimationControllerDebugView.Clear();
            Animations.Clear();
        }
    }
}
