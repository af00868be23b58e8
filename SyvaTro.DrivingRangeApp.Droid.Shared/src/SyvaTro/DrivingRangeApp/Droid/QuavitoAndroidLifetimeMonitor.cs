/*
 * Turns two streams of Android lifecycle callbacks into MvvmCross events. Lifecycle-owner events
 * arrive through the exported annotated methods and become LifetimeChanged events. Per-activity
 * callbacks become ActivityChanged events. The two paths share _appResuming and
 * _lastLifetimeEvent. An owner-level resume sets the flag, and the next activity resume consumes
 * it, raising ActivatedFromDisk only when the last lifetime event was neither Launching nor
 * ActivatedFromMemory.
 */
using Android.App;
using Android.OS;
using AndroidX.Lifecycle;
using Java.Interop;
using Java.Lang;
using MvvmCross.Core;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Views;

namespace SyvaTro.DrivingRangeApp.Droid
{
    /// <summary>
    /// Derives from Java.Lang.Object so the instance can be passed to Java as an observer, and the
    /// Export attributes make the annotated methods callable from Java.
    /// </summary>
    public class QuavitoAndroidLifetimeMonitor : Object, IMvxAndroidActivityLifetimeListener, IMvxLifetime, ILifecycleObserver
    {
        /// <summary>
        /// Last value passed to FireLifetimeChange, read by OnResume to decide whether a resume
        /// counts as coming back from disk.
        /// </summary>
        private MvxLifetimeEvent _lastLifetimeEvent;
        /// <summary>
        /// Separates the first OnCreate on this instance, which is Launching, from every later one,
        /// which is ActivatedFromMemory.
        /// </summary>
        private bool _appCreated;
        /// <summary>
        /// Set by the lifecycle-owner resume and cleared by the next activity OnResume.
        /// </summary>
        private bool _appResuming;

        [Lifecycle.Event.OnCreate, Export]
        public void AppCreated()
        {
            if (!_appCreated)
            {
                _appCreated = true;
                FireLifetimeChange(MvxLifetimeEvent.Launching);
                return;
            }

            FireLifetimeChange(MvxLifetimeEvent.ActivatedFromMemory);
        }

        [Lifecycle.Event.OnResume, Export]
        public void AppResumed()
        {
            _appResuming = true;
        }

        [Lifecycle.Event.OnStop, Export]
        public void AppStopped()
        {
            FireLifetimeChange(MvxLifetimeEvent.Deactivated);
        }

        [Lifecycle.Event.OnDestroy, Export]
        public void AppDestroyed()
        {
            FireLifetimeChange(MvxLifetimeEvent.Closing);
        }

        public virtual void OnCreate(Activity activity, Bundle eventArgs)
        {
            FireActivityChange(activity, MvxActivityState.Created, eventArgs);
        }

        public virtual void OnStart(Activity activity)
        {
            FireActivityChange(activity, MvxActivityState.Started);
        }

        public virtual void OnRestart(Activity activity)
        {
            FireActivityChange(activity, MvxActivityState.Restarted);
        }

        public virtual void OnResume(Activity activity)
        {
            FireActivityChange(activity, MvxActivityState.Resumed);

            // Example: AppCreated raises Launching, AppResumed sets the flag, and this resume
            // clears it and returns with no event. After AppStopped raises Deactivated, the next
            // resume pair raises ActivatedFromDisk.
            if (_appResuming)
            {
                // Cleared before the check, so one owner-level resume yields at most one lifetime
                // event here.
                _appResuming = false;
                if (_lastLifetimeEvent == MvxLifetimeEvent.Launching ||
                    _lastLifetimeEvent == MvxLifetimeEvent.ActivatedFromMemory)
                {
                    return;
                }

                FireLifetimeChange(MvxLifetimeEvent.ActivatedFromDisk);
            }
        }

        public virtual void OnPause(Activity activity)
        {
            FireActivityChange(activity, MvxActivityState.Paused);
        }

        public virtual void OnStop(Activity activity)
        {
            FireActivityChange(activity, MvxActivityState.Stopped);
        }

        public virtual void OnDestroy(Activity activity)
        {
            FireActivityChange(activity, MvxActivityState.Destroyed);
        }

        public virtual void OnViewNewIntent(Activity activity)
        {
            FireActivityChange(activity, MvxActivityState.NewIntent);
        }

        public virtual void OnSaveInstanceState(Activity activity, Bundle eventArgs)
        {
            FireActivityChange(activity, MvxActivityState.SaveInstanceState, eventArgs);
        }

        protected void FireActivityChange(Activity activity, MvxActivityState state, object extras = null)
        {
            // Nothing is raised when there are no subscribers. Extras carries the bundle for
            // Created and SaveInstanceState and is null for the other states.
            ActivityChanged?.Invoke(this, new MvxActivityEventArgs(activity, state, extras));
        }

        public event System.EventHandler<MvxActivityEventArgs> ActivityChanged;

        protected void FireLifetimeChange(MvxLifetimeEvent which)
        {
            // Recorded before the handlers run, so OnResume sees it even when no one subscribes or
            // a handler throws.
            _lastLifetimeEvent = which;

            LifetimeChanged?.Invoke(this, new MvxLifetimeEventArgs(which));
        }

        public event System.EventHandler<MvxLifetimeEventArgs> LifetimeChanged;
    }
}
