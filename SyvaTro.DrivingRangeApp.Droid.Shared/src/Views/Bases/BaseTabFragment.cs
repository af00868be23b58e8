/*
 * Base for fragments that host child fragments in a container whose id subclasses supply;
 * BaseFragment uses that id to place the demo buttons. Child fragments implementing
 * INeedParentViewStates are told when they are attached and when the parent pauses, resumes or
 * changes visibility. Whenever the visible hint changes, the status bar color and light or dark
 * style are reapplied from two overridable properties.
 */
using Android.Graphics;
using Android.Views;
using AndroidX.Fragment.App;
using SyvaTro.DrivingRangeApp.Droid.Shared.Services.NavigationService;
using SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases
{
    public abstract class BaseTabFragment<T> : BaseFragment<T> where T : BaseViewModel
    {
        /// <summary>
        /// Set on the first child attach and never cleared; until then the child loops are skipped.
        /// </summary>
        bool _hasChildren;

        /// <summary>
        /// A value of -1 or below makes BaseFragment append the demo buttons instead of placing
        /// them at this container.
        /// </summary>
        public abstract int FragmentContainerId { get; }

        #region Virtuals
        protected virtual Color StatusBarColor { get; } = Color.White;
        protected virtual bool LightStatusBar { get; } = true;
        #endregion

        public override void OnAttachFragment(Fragment childFragment)
        {
            base.OnAttachFragment(childFragment);
            _hasChildren = true;
            if (childFragment is INeedParentViewStates fragment)
            {
                fragment.OnAttach();
                // A new child starts with ParentVisibility true, whatever this fragment's own hint
                // is.
                fragment.ParentVisibility = true;
            }
        }

        public override void OnPause()
        {
            base.OnPause();
            // Runs after base.OnPause, so this fragment has already hidden its demo buttons before
            // the children are notified.
            if (_hasChildren)
            {
                foreach (var childFragment in ChildFragmentManager.Fragments)
                {
                    if (childFragment is INeedParentViewStates fragment)
                    {
                        fragment.OnParentPause();
                    }
                }
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            if (_hasChildren)
            {
                foreach (var childFragment in ChildFragmentManager.Fragments)
                {
                    if (childFragment is INeedParentViewStates fragment)
                    {
                        fragment.OnParentResume();
                    }
                }
            }
        }

        public override bool UserVisibleHint
        {
            get => base.UserVisibleHint;
            set
            {
                // The base setter triggers OnUserVisibleHintChange, so the status bar is updated
                // before the children get the new value.
                base.UserVisibleHint = value;
                if (_hasChildren)
                {
                    foreach (var childFragment in ChildFragmentManager.Fragments)
                    {
                        if (childFragment is INeedParentViewStates fragment)
                        {
                            fragment.ParentVisibility = value;
                        }
                    }
                }
            }
        }

        public override void OnUserVisibleHintChange(bool visible)
        {
            base.OnUserVisibleHintChange(visible);
            SetStatusBarColor();
        }

        /// <summary>
        /// TranslucentStatus is cleared and DrawsSystemBarBackgrounds added so the window paints
        /// the status bar color. A light bar ORs its flag into the existing flags, while a dark bar
        /// replaces all flags with Visible, which also drops any immersive flags.
        /// </summary>
        protected void SetStatusBarColor()
        {
            var window = Activity?.Window;
            if (window != null)
            {
                window.ClearFlags(WindowManagerFlags.TranslucentStatus);
                window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
                window.SetStatusBarColor(StatusBarColor);
                if (LightStatusBar)
                {
                    window.DecorView.SystemUiVisibility |= (StatusBarVisibility)global::Android.Views.SystemUiFlags.LightStatusBar;
                }
                else
                {
                    window.DecorView.SystemUiVisibility = (StatusBarVisibility)global::Android.Views.SystemUiFlags.Visible;
                }
            }
        }
    }
}
