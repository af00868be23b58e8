/*
 * Turns AndroidX fragment lifecycle callbacks into a single .NET event, and makes a caching
 * MvvmCross pager adapter report page-creation failures instead of throwing them.
 * FragmentManagerLifetimeListener overrides six callbacks. Each one calls the base and then raises
 * FragmentManagerChanged with a FragmentManagerEventArgs tagging the stage that fired. Disposing
 * the listener unregisters it from the FragmentManager given at construction. The adapter subclass
 * forwards GetItem to MvvmCross; if that throws, it reports diagnostics through an
 * IErrorHandlingService resolved from the IoC container and returns null.
 */
using System;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Navigation
{
    /// <summary>
    /// Immutable payload for FragmentManagerChanged: the manager that reported the callback, the
    /// fragment concerned, and the lifecycle stage it reached.
    /// </summary>
    public class FragmentManagerEventArgs
    {
        public FragmentManager FragmentManager { get; }

        public Fragment Fragment { get; }

        public FragmentManagerState FragmentManagerState { get; }

        public FragmentManagerEventArgs(FragmentManager fragmentManager, Fragment fragment, FragmentManagerState state)
        {
            FragmentManager = fragmentManager;
            Fragment = fragment;
            FragmentManagerState = state;
        }
    }

    public class FragmentManagerLifetimeListener : FragmentManager.FragmentLifecycleCallbacks
    {
        public FragmentManager FragmentManager { get; }

        public FragmentManagerLifetimeListener(FragmentManager fragmentManager)
        {
            FragmentManager = fragmentManager;
        }

        /// <summary>
        /// Raised after the base implementation of each overridden callback; with no subscribers
        /// the null-conditional invoke does nothing.
        /// </summary>
        public event EventHandler<FragmentManagerEventArgs> FragmentManagerChanged;

        public override void OnFragmentAttached(FragmentManager fm, Fragment f, Context context)
        {
            base.OnFragmentAttached(fm, f, context);
            // The args carry fm, the manager that reported this callback, which need not be the
            // FragmentManager property stored at construction.
            FragmentManagerChanged?.Invoke(this, new FragmentManagerEventArgs(fm, f, FragmentManagerState.OnFragmentAttached));
        }

        public override void OnFragmentResumed(FragmentManager fm, Fragment f)
        {
            base.OnFragmentResumed(fm, f);
            FragmentManagerChanged?.Invoke(this, new FragmentManagerEventArgs(fm, f, FragmentManagerState.OnFragmentResumed));
        }

        public override void OnFragmentViewCreated(FragmentManager fm, Fragment f, View v, Bundle savedInstanceState)
        {
            base.OnFragmentViewCreated(fm, f, v, savedInstanceState);
            FragmentManagerChanged?.Invoke(this, new FragmentManagerEventArgs(fm, f, FragmentManagerState.OnFragmentViewCreated));
        }

        public override void OnFragmentStarted(FragmentManager fm, Fragment f)
        {
            base.OnFragmentStarted(fm, f);
            FragmentManagerChanged?.Invoke(this, new FragmentManagerEventArgs(fm, f, FragmentManagerState.OnFragmentStarted));
        }

        public override void OnFragmentCreated(FragmentManager fm, Fragment f, Bundle savedInstanceState)
        {
            base.OnFragmentCreated(fm, f, savedInstanceState);
            FragmentManagerChanged?.Invoke(this, new FragmentManagerEventArgs(fm, f, FragmentManagerState.OnFragmentCreated));
        }

        public override void OnFragmentActivityCreated(FragmentManager fm, Fragment f, Bundle savedInstanceState)
        {
            base.OnFragmentActivityCreated(fm, f, savedInstanceState);
            FragmentManagerChanged?.Invoke(this, new FragmentManagerEventArgs(fm, f, FragmentManagerState.OnFragmentActivityCreated));
        }

        protected override void Dispose(bool disposing)
        {
            // Unregisters only on managed disposal; when disposing is false the registration is
            // left untouched.
            if (disposing)
            {
                FragmentManager.UnregisterFragmentLifecycleCallbacks(this);
            }

            base.Dispose(disposing);
        }
    }

    public class MvxCachingFragmentStatePagerAdapter : MvvmCross.Platforms.Android.Views.ViewPager.MvxCachingFragmentStatePagerAdapter
    {
        /// <summary>
        /// Used only as diagnostic data in error reports; the JNI handle constructor leaves it at
        /// its default.
        /// </summary>
        private readonly MvvmCross.Platforms.Android.Views.MvxActivityState _lastActivityState;

        /// <summary>
        /// Runtime constructor that wraps an existing Java object; _lastActivityState is not
        /// assigned here.
        /// </summary>
        protected MvxCachingFragmentStatePagerAdapter(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            
        }

        public MvxCachingFragmentStatePagerAdapter(Context context, FragmentManager fragmentManager, System.Collections.Generic.List<MvvmCross.Platforms.Android.Views.ViewPager.MvxViewPagerFragmentInfo> fragmentsInfo, MvvmCross.Platforms.Android.Views.MvxActivityState lastActivityState) : base(context, fragmentManager, fragmentsInfo)
        {
            _lastActivityState = lastActivityState;
        }

        public override Fragment GetItem(int position, Fragment.SavedState fragmentSavedState = null)
        {
            try
            {
                return base.GetItem(position, fragmentSavedState);
            }
            catch (Exception e)
            {
                // Describes the failing page by its position; each map entry below falls back to
                // an empty string when its source is null.
                var fragInfo = FragmentsInfo.ElementAt(position);

                var properties = new System.Collections.Generic.Dictionary<string, string>
                {
                    { nameof(FragmentsInfo), FragmentsInfo != null ? Newtonsoft.Json.JsonConvert.SerializeObject(FragmentsInfo) : string.Empty },
                    {"fragInfo", fragInfo != null ? Newtonsoft.Json.JsonConvert.SerializeObject(fragInfo) : string.Empty},
                    {"mvxFragment", fragInfo?.CachedFragment != null ? Newtonsoft.Json.JsonConvert.SerializeObject(fragInfo.CachedFragment) : string.Empty},
                    {"viewModel", fragInfo?.Request?.ViewModelType != null ? fragInfo.Request.ViewModelType.ToString() : string.Empty},
                    { "lastActivityState", Newtonsoft.Json.JsonConvert.SerializeObject(_lastActivityState) }
                };

                // If no IErrorHandlingService is registered, the failure is not reported anywhere.
                if (MvvmCross.Mvx.IoCProvider.TryResolve(out SyvaTro.DrivingRangeApp.Services.Interfaces.IErrorHandlingService errorHandlingService))
                    errorHandlingService.TrackHandledException(e, properties);

                // The exception is swallowed, so the caller gets null for this position instead of
                // an exception.
                return null;
            }
        }
    }
}
