/*
 * Combines a circular player image, a name line, a nickname line and a camera icon into one
 * inflatable view. The constructors that take a Context inflate the layout into this view, store
 * the four children and then apply the XML color attributes. After that the properties write
 * straight through to those children. ProfilePictureUrl picks a bundled placeholder, a bundled
 * demo picture or a remote load, and ClickCommand routes taps on the circle image to a command.
 */
namespace SyvaTro.DrivingRangeApp.Droid.Views.Player.Profile
{
    using Android.Content;
    using Android.Content.Res;
    using Android.Graphics;
    using Android.Runtime;
    using Android.Util;
    using Android.Views;
    using Android.Widget;
    using AndroidX.ConstraintLayout.Widget;
    using SyvaTro.AppCore.UiComponents;
    using SyvaTro.DrivingRangeApp.Droid.Shared.Shared.Classes;
    using MvvmCross.Commands;

    [Register("syvatro.drivingrangeapp.droid.views.player.PlayerProfileAvatarView")]
    public class PlayerProfileAvatarView : ConstraintLayout
    {
        /// <summary>
        /// Makes ProfilePictureUrl assignments choose and start their image loads one at a time
        /// when set from several threads.
        /// </summary>
        private readonly object _profileImageLock = new object();
        private QuavitoCircleView _quavitoCircleView;
        private TextView _playerNameTextView;
        private TextView _playerNicknameTextView;
        private ImageView _avatarCameraIcon;

        /// <summary>
        /// Kept so the getter returns the last color that was set, since the color is not read back
        /// from the TextView.
        /// </summary>
        private Color _playerNameColor;

        private Color _playerNicknameColor;

        private IMvxCommand _clickCommand;

        protected PlayerProfileAvatarView(nint javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public PlayerProfileAvatarView(Context context) : base(context)
        {
            Init(context, null);
        }

        public PlayerProfileAvatarView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(context, attrs);
        }

        public PlayerProfileAvatarView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init(context, attrs);
        }

        public PlayerProfileAvatarView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Init(context, attrs);
        }

        public string PlayerName
        {
            // Reads and writes go to the child TextView, so this works only after Init has
            // assigned the children.
            get => _playerNameTextView.Text;

            set => _playerNameTextView.Text = value;
        }

        public string PlayerNickname
        {
            get => _playerNicknameTextView.Text;

            set => _playerNicknameTextView.Text = value;
        }

        public Color PlayerNameColor
        {
            get => _playerNameColor;

            set
            {
                _playerNameColor = value;
                _playerNameTextView.SetTextColor(_playerNameColor);
            }
        }

        public Color PlayerNicknameColor
        {
            get => _playerNicknameColor;

            set
            {
                _playerNicknameColor = value;
                _playerNicknameTextView.SetTextColor(_playerNicknameColor);
            }
        }

        public Color ImageBackgroundColor
        {
            get => _quavitoCircleView.ImageBackgroundColor;

            set => _quavitoCircleView.ImageBackgroundColor = value;
        }

        public string ProfilePictureUrl
        {
            get => _quavitoCircleView.ImagePath;

            set
            {
                // Example: null or "" shows the generic person drawable, and any value containing
                // image_demo_profile shows the bundled demo drawable with no load. Every other
                // value is passed to the circle view's loader.
                lock (_profileImageLock)
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        _quavitoCircleView.ImageResource = Resource.Drawable.ic_generic_person;
                        return;
                    }

                    if (value.Contains("image_demo_profile"))
                    {
                        _quavitoCircleView.ImageResource = Resource.Drawable.image_demo_profile;
                        return;
                    }
                    // The application context is passed, not the view's own context; when Context
                    // is null the loader receives null.
                    _quavitoCircleView?.LoadImage(value, Context?.ApplicationContext);
                }
            }
        }

        public bool IsAvatarCameraVisible
        {
            get => _avatarCameraIcon.Visibility == ViewStates.Visible;
            // Gone is used rather than Invisible, so the hidden icon takes up no space.
            set => _avatarCameraIcon.Visibility = value
                ? ViewStates.Visible
                : ViewStates.Gone;
        }

        public IMvxCommand ClickCommand
        {
            get => _clickCommand;
            set
            {
                _clickCommand = value;
                // Removing the handler before adding it keeps one subscription, so setting the
                // command several times still runs it once per tap.
                _quavitoCircleView.Click -= OnProfilePictureClicked;
                _quavitoCircleView.Click += OnProfilePictureClicked;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _quavitoCircleView.Click -= OnProfilePictureClicked;
            }

            base.Dispose(disposing);
        }

        private void Init(Context context, IAttributeSet attrs)
        {
            LayoutInflater layoutInflater = LayoutInflater.FromContext(context);
            if (layoutInflater == null)
            {
                throw new Java.IO.InvalidObjectException("LayoutInflater is null, cannot inflate view.");
            }

            // With attachToRoot true, Inflate returns this view, so the lookups below search the
            // whole inflated tree.
            View view = layoutInflater.Inflate(Resource.Layout.player_profile_avatar_layout, this, true);

            if (view == null)
            {
                throw new Java.IO.InvalidObjectException(
                        "view is null, cannot use it.");
            }

            InitializeUi(view);

            InitializeAttributes(context, attrs);
        }

        private void InitializeUi(View view)
        {
            _quavitoCircleView = view.FindViewById<QuavitoCircleView>(Resource.Id.circle_view_player_image);
            _playerNameTextView = view.FindViewById<TextView>(Resource.Id.text_player_name);
            _playerNicknameTextView = view.FindViewById<TextView>(Resource.Id.text_player_nickname);
            _avatarCameraIcon = view.FindViewById<ImageView>(Resource.Id.avatar_camera);

            // All four children must exist, so a layout missing any of these ids fails here
            // instead of later in a property.
            if (_quavitoCircleView == null || _playerNameTextView == null
                                       || _playerNicknameTextView == null
                                       || _avatarCameraIcon == null)
            {
                throw new Java.IO.InvalidObjectException("child views are null, cannot use them.");
            }

            // This is set before any image is requested, so every later ProfilePictureUrl load
            // uses this cache mode.
            _quavitoCircleView.CacheType = AppCore.ImageLoading.GlideExtensions.CacheType.ALLOW_OVERRIDE;

            // The circular outline together with ClipToOutline crops the camera icon to a circle.
            _avatarCameraIcon.OutlineProvider = new CircleOutlineProvider();
            _avatarCameraIcon.ClipToOutline = true;
        }

        private void InitializeAttributes(Context context, IAttributeSet attrs)
        {
            // Without XML attributes no color is applied here, and the TextViews keep the colors
            // from the layout.
            if (attrs == null)
            {
                return;
            }

            using (TypedArray typedArray = context.ObtainStyledAttributes(attrs, Resource.Styleable.PlayerProfileAvatarView))
            {
                // Assigning through the properties stores the color and also applies it; White is
                // used when the attribute is absent.
                PlayerNameColor = typedArray.GetColor(Resource.Styleable.PlayerProfileAvatarView_PlayerNameColor, Color.White);
                PlayerNicknameColor = typedArray.GetColor(Resource.Styleable.PlayerProfileAvatarView_PlayerNicknameColor, Color.White);

                typedArray.Recycle();
            }
        }

        private void OnProfilePictureClicked(object obj, System.EventArgs eventArgs)
        {
            // CanExecute is checked first, so a disabled command ignores taps, and nothing happens
            // when no command is set.
            if (ClickCommand != null && ClickCommand.CanExecute())
            {
                ClickCommand.Execute();
            }
        }
    }
}
