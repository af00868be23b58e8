/*
 * Shows a friend's profile screen whose large avatar and name animate into the toolbar as the app
 * bar collapses, and whose buttons depend on the friendship status. ObserveState applies
 * view-model states to the views; each profile update re-measures screen coordinates through
 * ResetCoordinates and registers a one-shot layout check that decides whether the app bar may
 * collapse at all. The app bar listener feeds a collapse fraction into TranslateView, which
 * interpolates size and position between the points that ResetCoordinates recorded, so those
 * points must be captured first for the motion to land correctly. Clicks go to view-model
 * commands, and the unfriend icon opens a confirmation dialog. Subscriptions share one
 * CompositeDisposable released in OnDestroy.
 */
namespace SyvaTro.DrivingRangeApp.Droid.Views.Friends
{
    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using Android.Graphics;
    using Android.OS;
    using Android.Text;
    using Android.Util;
    using Android.Views;
    using Android.Widget;
    using AndroidX.AppCompat.Widget;
    using AndroidX.Core.Widget;
    using AndroidX.ConstraintLayout.Widget;
    using AndroidX.CoordinatorLayout.Widget;
    using Google.Android.Material.AppBar;
    using Google.Android.Material.Dialog;
    using Google.Android.Material.ImageView;
    using MvvmCross.Platforms.Android.Presenters.Attributes;
    using ReactiveUI;
    using System;
    using System.Reactive.Disposables;
    using System.Reactive.Linq;
    using SyvaTro.Api.Range.Gql.Models;
    using SyvaTro.AppCore.ImageLoading;
    using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
    using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
    using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
    using SyvaTro.DrivingRangeApp.Extensions;
    using SyvaTro.DrivingRangeApp.Extensions.Translation;
    using SyvaTro.DrivingRangeApp.Models.Friends;
    using SyvaTro.DrivingRangeApp.Models.Shared;
    using SyvaTro.DrivingRangeApp.ViewModels.Friends;
    using CoreResources = SyvaTro.DrivingRangeApp.Resources;

    // Orientation is locked and the soft keyboard neither resizes the window nor shows on entry,
    // so the screen coordinates captured for the header animation are not disturbed by those
    // changes.
    [Activity(
        Theme = "@style/FriendsSearchActivityTheme",
        WindowSoftInputMode = SoftInput.AdjustNothing | SoftInput.StateHidden,
        ScreenOrientation = ScreenOrientation.Locked)]
    [MvxActivityPresentation]
    // ReSharper disable once UnusedType.Global
#pragma warning disable CA1001 // _compositeDisposable disposed on OnDestroy
    public class FriendsProfileActivity
        : BaseActivity<FriendsProfileViewModel>
        , ViewTreeObserver.IOnGlobalLayoutListener, View.IOnClickListener
#pragma warning restore CA1001
    {
        /// <summary>
        /// Avatar edge length in dp with the app bar fully expanded; TranslateView shrinks it
        /// linearly toward the collapsed size below.
        /// </summary>
        private const float ExpandAvatarSizeDp = 150f;
        private const float CollapsedAvatarSizeDp = 44f;

        /// <summary>
        /// Screen x and y of the avatar, normalised to its untranslated, full expanded size;
        /// written by ResetCoordinates and read by TranslateView.
        /// </summary>
        private readonly float[] _avatarPoint = new float[2];
        /// <summary>
        /// Screen x and y of the toolbar placeholder that the avatar moves onto when collapsed.
        /// </summary>
        private readonly float[] _spacePoint = new float[2];
        /// <summary>
        /// Screen x and y of the toolbar title view, the target position of the player name.
        /// </summary>
        private readonly float[] _toolbarTextPoint = new float[2];
        /// <summary>
        /// Screen x and y of the player name, with its current translation and centring shift
        /// removed so it refers to the resting layout.
        /// </summary>
        private readonly float[] _playerTextPoint = new float[2];
        private readonly CompositeDisposable _compositeDisposable = new CompositeDisposable();

        private CoordinatorLayout? _parentContainer;
        private FrameLayout? _progressBarContainer;
        private AppBarLayout? _appbarLayout;
        private NestedScrollView? _nestedScrollView;
        private ConstraintLayout? _innerContent;
        private ShapeableImageView? _profileImageView;
        private ImageView? _graphicImageView;
        private ImageView? _unfriendImageView;
        private ImageView? _closeButtonImageView;
        private TextView? _playerNameTextView;
        private TextView? _subtitleTextView;
        private TextView? _messageTextView;
        private TextView? _statusTextView;
        private TextView? _termsTextView;
        private TextView? _toolbarTextView;
        private Button? _addButton;
        private Button? _acceptButton;
        private Button? _declineButton;
        private Space? _space;
        /// <summary>
        /// Coordinator behaviour saved by OnGlobalLayout when it detaches it from the app bar, so
        /// it can be put back if the content later overflows the screen.
        /// </summary>
        private CoordinatorLayout.Behavior? _currentBehavior;
        /// <summary>
        /// Player name text size in pixels as laid out, taken once in InitUi before any shrinking;
        /// TranslateView interpolates from this value, so reading it after a translation would
        /// start from a reduced size.
        /// </summary>
        private float _playerTextSize;
        private AppBarStateChangeListener? _appBarStateChangeListener;
        /// <summary>
        /// Last state reported by the app bar listener; the unfriend dialog checks it to decide
        /// whether to expand the app bar.
        /// </summary>
        private AppBarStateChangeListener.State _currentAppBarState;

        /// <summary>
        /// Window focus arriving means the views have been laid out, so their positions are re-read
        /// here without re-applying the translation.
        /// </summary>
        public override void OnWindowFocusChanged(bool hasFocus)
        {
            base.OnWindowFocusChanged(hasFocus);
            if (!hasFocus)
            {
                return;
            }

            ResetCoordinates(false);
        }

        private void InitUi()
        {
            _parentContainer = FindViewById<CoordinatorLayout>(Resource.Id.parentContainer);
            _progressBarContainer = FindViewById<FrameLayout>(Resource.Id.progressBarContainer);
            _appbarLayout = FindViewById<AppBarLayout>(Resource.Id.appbarLayout);
            _nestedScrollView = FindViewById<NestedScrollView>(Resource.Id.nestedScrollView);
            _innerContent = FindViewById<ConstraintLayout>(Resource.Id.innerContent);
            _profileImageView = FindViewById<ShapeableImageView>(Resource.Id.profileImageView);
            _graphicImageView = FindViewById<ImageView>(Resource.Id.graphicImageView);
            _unfriendImageView = FindViewById<ImageView>(Resource.Id.unfriendImageView);
            // The unfriend icon only shows an image, so the tooltip gives it a label on long
            // press.
            TooltipCompat.SetTooltipText(_unfriendImageView, "Unfriend");
            _closeButtonImageView = FindViewById<ImageView>(Resource.Id.closeButtonImageView);
            _playerNameTextView = FindViewById<TextView>(Resource.Id.playerNameTextView);
            _subtitleTextView = FindViewById<TextView>(Resource.Id.subtitleTextView);
            _messageTextView = FindViewById<TextView>(Resource.Id.messageTextView);
            _statusTextView = FindViewById<TextView>(Resource.Id.statusTextView);
            _termsTextView = FindViewById<TextView>(Resource.Id.termsTextView);
            _toolbarTextView = FindViewById<TextView>(Resource.Id.toolbarTextView);
            _addButton = FindViewById<Button>(Resource.Id.addButton);
            _acceptButton = FindViewById<Button>(Resource.Id.acceptButton);
            _declineButton = FindViewById<Button>(Resource.Id.declineButton);
            _space = FindViewById<Space>(Resource.Id.space);
            _playerTextSize = _playerNameTextView?.TextSize ?? 0;
        }

        private void InitAppBarAnimation()
        {
            // The first callback is a no-op; only the second, which receives the state and the
            // collapse offset, drives the header.
            _appBarStateChangeListener = new AppBarStateChangeListener(
                (_, _) => { },
                (state, offset) =>
                {
                    // The name turns white when fully collapsed and stays dark in every other
                    // state.
                    _playerNameTextView?.SetTextColor(state == AppBarStateChangeListener.State.Collapsed
                        ? Color.White
                        : ColorExtensions.ToAndroidColor(Constants.Colors.AlmostBlackColor));

                    // The subtitle gets a 30 pixel top margin whenever the bar is not fully
                    // expanded; the value is raw pixels, not dp. Reassigning LayoutParameters
                    // makes the margin change take effect.
                    if (_subtitleTextView?.LayoutParameters is ViewGroup.MarginLayoutParams param)
                    {
                        if (state != AppBarStateChangeListener.State.Expanded)
                        {
                            param.TopMargin = 30;
                            _subtitleTextView.LayoutParameters = param;
                        }
                        else
                        {
                            param.TopMargin = 0;
                            _subtitleTextView.LayoutParameters = param;
                        }
                    }

                    // The state is stored before translating so the dialog sees the latest value.
                    _currentAppBarState = state;
                    TranslateView(offset);
                });
            _appbarLayout?.AddOnOffsetChangedListener(_appBarStateChangeListener);
        }

        /// <summary>
        /// Offset is used as a fraction where 0 gives the expanded layout and 1 the collapsed one.
        /// At 0.5 the avatar is 150 - 106 * 0.5 = 97 dp and sits halfway between its recorded point
        /// and the toolbar placeholder.
        /// </summary>
        private void TranslateView(float offset)
        {
            var newAvatarSize = Conversions.DpToPx(ExpandAvatarSizeDp - (ExpandAvatarSizeDp - CollapsedAvatarSizeDp) * offset, this);
            var expandAvatarSize = Conversions.DpToPx(ExpandAvatarSizeDp, this);

            // Shrinking the avatar changes its laid-out box, so half the size loss is subtracted
            // on x and the full loss on y, matching the same corrections in ResetCoordinates;
            // changing one without the other misplaces the avatar.
            var xAvatarOffset = (_spacePoint[0] - _avatarPoint[0] - (expandAvatarSize - newAvatarSize) / 2) * offset;
            var yAvatarOffset = (_spacePoint[1] - _avatarPoint[1] - (expandAvatarSize - newAvatarSize)) * offset;
            _profileImageView?.Let(it =>
            {
                it.LayoutParameters?.Let(layoutParams =>
                {
                    layoutParams.Width = (int)Math.Round(newAvatarSize);
                    layoutParams.Height = (int)Math.Round(newAvatarSize);
                });
                // Assigning the parameters back requests a new layout, so the width and height
                // changed above are applied.
                it.LayoutParameters = it.LayoutParameters;
                it.TranslationX = xAvatarOffset;
                it.TranslationY = yAvatarOffset;
            });

            if (_playerNameTextView is not null && _toolbarTextView is not null)
            {
                // The name size moves linearly from its original size to the toolbar title size as
                // offset goes from 0 to 1.
                var textSize = _playerTextSize - (_playerTextSize - _toolbarTextView.TextSize) * offset;
                var paint = new Paint(_playerNameTextView.Paint) { TextSize = textSize };
                var textDimension = paint.MeasureText(_playerNameTextView.Text);
                paint.TextSize = _playerTextSize;
                var fullTextDimension = paint.MeasureText(_playerNameTextView.Text);
                // When the toolbar title view is wider than the shrunken text, half the width lost
                // by shrinking is subtracted, the same centring correction ResetCoordinates
                // removes from the stored point.
                var xTextOffset = (_toolbarTextPoint[0] - _playerTextPoint[0] -
                    (_toolbarTextView.Width > textDimension ? (fullTextDimension - textDimension) / 2 : 0f)) * offset;
                var yTextOffset = (_toolbarTextPoint[1] - _playerTextPoint[1]) * offset;
                // Px is used because both interpolated sizes come from TextSize, which is in
                // pixels.
                _playerNameTextView.SetTextSize(ComplexUnitType.Px, textSize);
                _playerNameTextView.TranslationX = xTextOffset;
                _playerNameTextView.TranslationY = yTextOffset;
            }
        }

        /// <summary>
        /// Re-reads the screen positions of the avatar, placeholder, toolbar title and name,
        /// subtracting the translation and shrink currently applied so the stored points describe
        /// the untranslated expanded layout at the current offset. With no listener yet the offset
        /// is 0 and no shrink correction applies.
        /// </summary>
        private void ResetCoordinates(bool hasTextChanged)
        {
            var offset = _appBarStateChangeListener?.GetCurrentOffset() ?? 0;
            var newAvatarSize = Conversions.DpToPx(ExpandAvatarSizeDp - (ExpandAvatarSizeDp - CollapsedAvatarSizeDp) * offset, this);
            var expandAvatarSize = Conversions.DpToPx(ExpandAvatarSizeDp, this);

            var avatarPoint = new int[2];
            _profileImageView?.Let(it =>
            {
                it.GetLocationOnScreen(avatarPoint);
                _avatarPoint[0] = avatarPoint[0] - it.TranslationX - (expandAvatarSize - newAvatarSize) / 2;
                _avatarPoint[1] = avatarPoint[1] - it.TranslationY - (expandAvatarSize - newAvatarSize);
            });

            var spacePoint = new int[2];
            _space?.GetLocationOnScreen(spacePoint);
            _spacePoint[0] = spacePoint[0];
            _spacePoint[1] = spacePoint[1];

            var toolbarPoint = new int[2];
            _toolbarTextView?.GetLocationOnScreen(toolbarPoint);
            _toolbarTextPoint[0] = toolbarPoint[0];
            _toolbarTextPoint[1] = toolbarPoint[1];

            if (_playerNameTextView is not null && _toolbarTextView is not null)
            {
                // The copied paint carries the current, possibly shrunken, size, so the two
                // measurements give the shrunken and full widths of the same text.
                var paint = new Paint(_playerNameTextView.Paint);
                var textDimension = paint.MeasureText(_playerNameTextView.Text);
                paint.TextSize = _playerTextSize;
                var fullTextDimension = paint.MeasureText(_playerNameTextView.Text);

                var titleTextPoint = new int[2];
                _playerNameTextView.GetLocationOnScreen(titleTextPoint);
                _playerTextPoint[0] = titleTextPoint[0] - _playerNameTextView.TranslationX -
                    (_toolbarTextView.Width > textDimension ? (fullTextDimension - textDimension) / 2 : 0f);
                _playerTextPoint[1] = titleTextPoint[1] - _playerNameTextView.TranslationY;
            }

            // After new text the stored name point has changed, so the translation is re-applied
            // on a later main-loop pass to move the name to its matching position.
            if (hasTextChanged)
            {
                new Handler().Post(() =>
                {
                    TranslateView(offset);
                });
            }
        }

        private void ObserveState()
        {
            // Loading only toggles the progress overlay; ProfileState rebuilds the whole screen
            // for the friend's status.
            ViewModel.FriendProfileStateObservable()?
                .Observe(state =>
                {
                    switch (state)
                    {
                        case FriendsProfileState.Loading loadingState:
                            _progressBarContainer?.IsVisible(loadingState.IsLoading);
                            break;
                        case FriendsProfileState.ProfileState profileState:
                            _profileImageView?.LoadImage(profileState.Friend.ImageUrl, "ic_friends_avatar", "ic_friends_avatar", null, null, false, GlideExtensions.CacheType.Default, this);
                            // The message and status texts swap: status text only for RequestSent,
                            // message text for every other status, both showing the same
                            // description.
                            _messageTextView?.IsHidden(profileState.Friend.FriendStatus == FriendsStatus.RequestSent);
                            _statusTextView?.IsHidden(profileState.Friend.FriendStatus != FriendsStatus.RequestSent);
                            _unfriendImageView.IsVisible(profileState.Friend.FriendStatus == FriendsStatus.Accepted);
                            _graphicImageView?.IsHidden(profileState.Friend.FriendStatus != FriendsStatus.Accepted);
                            // Add is hidden for Accepted, RequestSent and RequestReceived; Accept
                            // shows only for RequestReceived among the listed statuses; Decline
                            // shows for RequestSent and RequestReceived, where it carries the
                            // negative button text.
                            _addButton?.IsHidden(profileState.Friend.FriendStatus
                                is FriendsStatus.Accepted or FriendsStatus.RequestSent or FriendsStatus.RequestReceived);
                            _acceptButton?.IsHidden(profileState.Friend.FriendStatus
                                is FriendsStatus.Accepted or FriendsStatus.Rejected or FriendsStatus.RequestSent or FriendsStatus.Cancelled or FriendsStatus.None);
                            _declineButton?.IsHidden(profileState.Friend.FriendStatus
                                is FriendsStatus.Accepted or FriendsStatus.Rejected or FriendsStatus.Cancelled or FriendsStatus.None);
                            _termsTextView?.IsHidden(profileState.Friend.FriendStatus != FriendsStatus.RequestReceived);
                            _playerNameTextView?.SetText(profileState.Friend.Title);
                            // Coordinates are re-measured after the new name has been laid out,
                            // since its width feeds the centring correction.
                            _playerNameTextView?.Post(() => ResetCoordinates(true));
                            _subtitleTextView?.SetText(profileState.Friend.Subtitle);
                            // The subtitle is hidden when it matches the title ignoring case, so
                            // the same text is not shown twice.
                            _subtitleTextView.IsVisible(!profileState.Friend.Title.Equals(profileState.Friend.Subtitle, StringComparison.OrdinalIgnoreCase));
                            _messageTextView?.SetText(profileState.Description);
                            _statusTextView?.SetText(profileState.Description);
                            _termsTextView?.SetText(Html.FromHtml(profileState.TermsConsentText, FromHtmlOptions.ModeCompact));
                            _addButton?.SetText(profileState.PositiveButtonText);
                            _acceptButton?.SetText(profileState.PositiveButtonText);
                            _declineButton?.SetText(profileState.NegativeButtonText);
                            // Each profile update registers the one-shot height check again, since
                            // new text can change the content height.
                            _nestedScrollView?.ViewTreeObserver?.AddOnGlobalLayoutListener(this);
                            break;
                    }
                });
        }

        private void ObserveBanner()
        {
            // Banner requests may arrive off the main thread, so they are moved to it before
            // touching the view hierarchy.
            ViewModel
                .BannerRequest
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(bannerInfo => _parentContainer?.AddBanner(bannerInfo))
                .DisposeWith(_compositeDisposable);
        }

        protected override void OnDestroy()
        {
            // Clears the state stream before the subscriptions are disposed.
            ViewModel.FriendProfileStateObservable()?.Clear();
            // The status bar is reset to white with dark icons while this screen is closing.
            Window?.Let(it =>
            {
                it.SetStatusBarColor(Color.White);
                it.DecorView.SystemUiVisibility |= (StatusBarVisibility)SystemUiFlags.LightStatusBar;
            });
            _compositeDisposable.Clear();
            _compositeDisposable.Dispose();

            base.OnDestroy();
        }

        /// <summary>
        /// Runs once per registration: it unregisters itself, then compares app bar plus content
        /// height with the display height. If everything fits, the scrolling behaviour is saved and
        /// removed so the bar cannot collapse; if it overflows, a previously saved behaviour is
        /// restored. A missing display height counts as 0, so the content is treated as fitting.
        /// </summary>
        public void OnGlobalLayout()
        {
            if (_nestedScrollView is null || _innerContent is null || _appbarLayout is null)
            {
                return;
            }

            _nestedScrollView.ViewTreeObserver?.RemoveOnGlobalLayoutListener(this);
            var screenHeight = Resources.System?.DisplayMetrics?.HeightPixels ?? 0;
            var appBarHeight = _appbarLayout.Height;
            var innerContentHeight = _innerContent.Height;
            if (_appbarLayout.LayoutParameters is CoordinatorLayout.LayoutParams param)
            {
                if (appBarHeight + innerContentHeight > screenHeight)
                {
                    if (param.Behavior is null)
                    {
                        param.Behavior = _currentBehavior;
                    }
                }
                else
                {
                    _currentBehavior = param.Behavior;
                    param.Behavior = null;
                }
            }
        }

        /// <summary>
        /// The clicked view is ignored; only the unfriend icon is registered with this listener, so
        /// every call opens the unfriend dialog.
        /// </summary>
        public void OnClick(View? v)
        {
            ShowUnfriendDialog();
        }

        private void InitUx()
        {
            // Button clicks are bound to view-model commands, and each binding joins the composite
            // disposable so OnDestroy releases it.
            _addButton?.Let(button => button
                .ObservableFromClick()
                .InvokeCommand(ViewModel.AddFriendCommand)
                .DisposeWith(_compositeDisposable));
            _acceptButton?.Let(button => button
                .ObservableFromClick()
                .InvokeCommand(ViewModel.AcceptFriendCommand)
                .DisposeWith(_compositeDisposable));
            _declineButton?.Let(button => button
                .ObservableFromClick()
                .InvokeCommand(ViewModel.RejectFriendCommand)
                .DisposeWith(_compositeDisposable));
            _closeButtonImageView?.Let(imageView => imageView
                .ObservableFromClick()
                .Subscribe(_ => Finish())
                .DisposeWith(_compositeDisposable));
            _termsTextView?.Let(textView => textView
                .ObservableFromClick()
                .InvokeCommand(ViewModel.ShowTermsAndConditions)
                .DisposeWith(_compositeDisposable));
            _unfriendImageView?.SetOnClickListener(this);
        }

        private void ShowUnfriendDialog()
        {
            // The message replaces the name placeholder with the name currently shown on screen.
            new MaterialAlertDialogBuilder(this, Resource.Style.MaterialAlertTheme)
                .SetCancelable(true)
                .SetMessage(CoreResources.Strings.Friends_UnfriendAlert_Title.TranslateFormat(new[] { "name", _playerNameTextView?.Text }))
                .SetNegativeButton(CoreResources.Strings.Cancel, (o, _) => (o as IDialogInterface)?.Cancel())
                .SetPositiveButton(CoreResources.Strings.Friends_Unfriend, (o, _) =>
                {
                    // A collapsed app bar is expanded before the cancel command runs, so the
                    // header is shown at full size afterwards.
                    if (_currentAppBarState == AppBarStateChangeListener.State.Collapsed)
                    {
                        _appbarLayout?.SetExpanded(true);
                    }

                    ViewModel.CancelFriendCommand.Execute();
                    (o as IDialogInterface)?.Cancel();
                })?.Show();
        }
    }
}
