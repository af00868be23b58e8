/*
 * Builds a player statistics tile that inflates a fixed layout with a container and a title, then
 * lets callers add their own views to that container. Init reads the IsWide attribute before it
 * inflates anything, because the title's text style, alignment, auto-sizing and margins all depend
 * on that flag. A tile created without attributes is narrow. On the Java-handle path Init never
 * runs, so the container stays null and AddViewToContainer adds nothing.
 */
namespace SyvaTro.DrivingRangeApp.Droid.Views.Player.Profile
{
    using System;
    using Android.Content;
    using Android.Content.Res;
    using Android.Runtime;
    using Android.Util;
    using Android.Views;
    using Android.Widget;
    using AndroidX.Core.Widget;
    using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;

    [Register("syvatro.drivingrangeapp.droid.views.player.StatsTile")]
    public class StatsTile : FrameLayout
    {
        /// <summary>
        /// This is read only when the title is set up during Init, and nothing in this class
        /// changes it afterwards.
        /// </summary>
        private bool _isWide;
        private TextView _titleView;
        private RelativeLayout _tileContainer;

        public StatsTile(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public StatsTile(Context context) : base(context)
        {
            Init(context, null);
        }

        public StatsTile(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(context, attrs);
        }

        public StatsTile(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init(context, attrs);
        }

        public StatsTile(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context,
            attrs, defStyleAttr, defStyleRes)
        {
            Init(context, attrs);
        }

        public TextView TitleView { get => _titleView; private set => _titleView = value; }

        public void AddViewToContainer(View view)
        {
            // Without layout params the container's defaults apply; use the overload below to
            // place the view relative to the title.
            _tileContainer?.AddView(view);
        }

        public void AddViewToContainer(View view, RelativeLayout.LayoutParams layoutParams)
        {
            _tileContainer?.AddView(view, layoutParams);
        }

        private void Init(Context context, IAttributeSet attrs)
        {
            if (attrs != null)
            {
                using (var typedArray = context.ObtainStyledAttributes(attrs, Resource.Styleable.StatsTile, 0, 0))
                {
                    // A missing attribute reads as false, so tiles use the narrow style by
                    // default.
                    _isWide = typedArray.GetBoolean(Resource.Styleable.StatsTile_IsWide, false);
                }
            }

            LayoutInflater inflater = LayoutInflater.FromContext(context);

            if (inflater == null)
            {
                // The inflater must exist before the layout is inflated, because the title lookup
                // needs the inflated container.
                throw new InvalidOperationException("LayoutInflater is null, cannot inflate view.");
            }
            var view = inflater.Inflate(Resource.Layout.player_profile_stats_tile_layout, this, true);

            _tileContainer = view?.FindViewById<RelativeLayout>(Resource.Id.tile_container);

            if (_tileContainer == null)
            {
                throw new InvalidOperationException("Child view is null, cannot use them.");
            }
            InitTitleView(_tileContainer);
        }

        private void InitTitleView(View container)
        {
            _titleView = container.FindViewById<TextView>(Resource.Id.title);
            if (_titleView == null)
            {
                throw new InvalidOperationException("TitleView was not found");
            }

            if (_isWide)
            {
                _titleView.SetTextAppearance(Resource.Style.PlayerProfile_StatsTitleWide);
                _titleView.Gravity = GravityFlags.Start;
            }
            else
            {
                _titleView.SetTextAppearance(Resource.Style.PlayerProfile_StatsTitle);
                _titleView.Gravity = GravityFlags.Center;

                // Narrow tiles size the title between 9 and 11 sp in 1 sp steps to fit its bounds,
                // while wide tiles keep the fixed size from their style.
                TextViewCompat.SetAutoSizeTextTypeUniformWithConfiguration(_titleView,
                    9,
                    11,
                    1, (int)ComplexUnitType.Sp);
            }

            // Margins change only when the title's layout params support margins; otherwise the
            // layout's own spacing stays.
            var layoutParams = _titleView.LayoutParameters as MarginLayoutParams;
            if (layoutParams != null)
            {
                if (_isWide)
                {
                    // Wide, start-aligned titles use 16 on each side and narrow, centered titles
                    // use 8, each passed through Conversions.DpToPx for this view and truncated to
                    // int.
                    layoutParams.MarginStart = (int)Conversions.DpToPx(16, this);
                    layoutParams.MarginEnd = (int)Conversions.DpToPx(16, this);
                }
                else
                {
                    layoutParams.MarginStart = (int)Conversions.DpToPx(8, this);
                    layoutParams.MarginEnd = (int)Conversions.DpToPx(8, this);
                }
            }
        }
    }
}
