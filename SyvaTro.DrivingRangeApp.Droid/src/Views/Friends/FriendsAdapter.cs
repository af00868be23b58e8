/*
 * Feeds a RecyclerView from one flat list that holds either section headers mixed with friend rows
 * or friend rows alone. The sectioned constructor flattens each section into its header plus its
 * friends, and the plain constructor copies the friends as given. GetItemViewType picks a layout
 * code for each list element, OnCreateViewHolder inflates the matching holder, and
 * OnBindViewHolder fills it. A row click maps the clicked view back to its list index through the
 * RecyclerView stored on attach, then hands that Friend to the callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Widget;
using Google.Android.Material.ImageView;
using Java.Lang;
using SyvaTro.AppCore.ImageLoading;
using SyvaTro.AppCore.UiHelpers.OutlineProviders;
using SyvaTro.Api.Range.Gql.Models;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.Friends;
using AndroidX.RecyclerView.Widget;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Friends
{
    public class FriendsAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Layout codes returned by GetItemViewType and switched on in OnCreateViewHolder, where
        /// any other value throws.
        /// </summary>
        private const int SectionView = 0;
        private const int FriendsView = 1;
        /// <summary>
        /// Set only in OnAttachedToRecyclerView, and OnRowClicked reads it, so clicks are handled
        /// only after the adapter is attached.
        /// </summary>
        private RecyclerView _recyclerView;
        private readonly bool _isSectioned;
        private readonly Action<Friend> _onRowClicked;
        /// <summary>
        /// Mixes Section and Friend objects, and each index equals the adapter position, so every
        /// lookup by position reads this list directly.
        /// </summary>
        private readonly List<object> _sectionsFriendsList = new List<object>();

        public FriendsAdapter(IEnumerable<FriendsSection> allFriends, Action<Friend> onRowClicked)
        {
            _isSectioned = true;
            _onRowClicked = onRowClicked;
            allFriends.ForEach(friendSection =>
            {
                _sectionsFriendsList.Add(friendSection.Section);
                // A section whose status is Visible contributes all its friends; any other status
                // contributes only the first friend.
                if (friendSection.Section.Status == FriendsStatus.Visible)
                {
                    _sectionsFriendsList.AddRange(friendSection.Friends);
                }
                else
                {
                    // ElementAt(0) throws on a section with no friends. For example, section A
                    // (Visible, 3 friends) and section B (hidden, 2 friends) flatten to [A, a1,
                    // a2, a3, B, b1], which is 6 items.
                    _sectionsFriendsList.Add(friendSection.Friends.ElementAt(0));
                }
            });
        }

        public FriendsAdapter(IEnumerable<Friend> friends, Action<Friend> onRowClicked)
        {
            _isSectioned = false;
            _sectionsFriendsList.AddRange(friends);
            _onRowClicked = onRowClicked;
        }

        public override void OnAttachedToRecyclerView(RecyclerView recyclerView)
        {
            _recyclerView = recyclerView;
            base.OnAttachedToRecyclerView(recyclerView);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            switch (holder)
            {
                case SectionViewHolder viewHolder:
                    viewHolder.Bind(_sectionsFriendsList[position] as Section);
                    break;
                case ItemViewHolder viewHolder:
                {
                    var friend = _sectionsFriendsList[position] as Friend;
                    // Rows in the sectioned list show the best range session line, while rows in
                    // the plain list hide it and also hide the dot image.
                    if (_isSectioned)
                    {
                        viewHolder.Bind(friend);
                    }
                    else
                    {
                        viewHolder.BindPlayer(friend);
                    }

                    // Removing the handler before adding it keeps one handler on a recycled view
                    // that is bound many times. Without the removal, a single click would invoke
                    // the callback once for every past bind.
                    viewHolder.ItemView.Click -= OnRowClicked;
                    viewHolder.ItemView.Click += OnRowClicked;
                    break;
                }
            }
        }

        private void OnRowClicked(object sender, EventArgs e)
        {
            // The position is looked up when the click happens, not captured at bind time, so it
            // stays correct after items shift. NoPosition, returned while the layout is changing,
            // skips the click.
            var itemPosition = _recyclerView.GetChildAdapterPosition((View)sender);
            if (itemPosition == RecyclerView.NoPosition)
            {
                return;
            }
            // Only ItemViewHolder views get this handler, so the element at this index is expected
            // to be a Friend.
            var item = (Friend)_sectionsFriendsList[itemPosition];
            _onRowClicked.Invoke(item);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            switch (viewType)
            {
                case SectionView:
                    return new SectionViewHolder(LayoutInflater.From(parent.Context)?.Inflate(Resource.Layout.list_item_friend_section, parent, false));
                case FriendsView:
                    return new ItemViewHolder(LayoutInflater.From(parent.Context)?.Inflate(Resource.Layout.list_item_friend, parent, false));
                default:
                    // Unreachable with GetItemViewType as written, because it only returns 0 or 1.
                    throw new IllegalArgumentException("Not Supported view type");
            }
        }

        public override int ItemCount => _sectionsFriendsList.Count;

        public override int GetItemViewType(int position)
        {
            // Unknown element types fall back to 0, the SectionView code, and SectionViewHolder
            // then gets null from the as cast.
            return _sectionsFriendsList[position] switch
            {
                Section _ => SectionView,
                Friend _ => FriendsView,
                _ => 0
            };
        }

        /// <summary>
        /// Header row that shows the section name in a single TextView.
        /// </summary>
        private class SectionViewHolder : RecyclerView.ViewHolder
        {
            private readonly TextView _sectionTextView;

            public SectionViewHolder(View itemView) : base(itemView)
            {
                _sectionTextView = itemView?.FindViewById<TextView>(Resource.Id.friendSectionTitle);
            }

            public void Bind(Section section)
            {
                _sectionTextView?.SetText(section?.Name);
            }
        }

        /// <summary>
        /// Friend row with an avatar, name, subtitle, an optional extra line and a dot image.
        /// Lookups use ?. so a missing view is skipped instead of throwing.
        /// </summary>
        private class ItemViewHolder : RecyclerView.ViewHolder
        {
            private readonly ImageView _profileImageView;
            private readonly TextView _nameTextView;
            private readonly TextView _subtitleTextView;
            private readonly TextView _moreTextView;
            private readonly ShapeableImageView _dotImageView;

            public ItemViewHolder(View itemView) : base(itemView)
            {
                itemView?.AddRipple();
                _profileImageView = itemView?.FindViewById<ImageView>(Resource.Id.friendsProfileImageView);
                _nameTextView = itemView?.FindViewById<TextView>(Resource.Id.friendsNameTextView);
                _subtitleTextView = itemView?.FindViewById<TextView>(Resource.Id.friendsSubtitleTextView);
                _moreTextView = itemView?.FindViewById<TextView>(Resource.Id.friendsSubtitleMoreTextView);
                _dotImageView = itemView?.FindViewById<ShapeableImageView>(Resource.Id.visibilityImageView);
            }

            public void Bind(Friend friend)
            {
                friend?.Let(it =>
                {
                    // Positional deconstruction: the third value is the name, the fourth the
                    // subtitle, the fifth the image URL, and the seventh the best range session
                    // text.
                    var (_, _, name, subtitle, verifiedImageUrl, _, showBestRangeSession, _, _) = it;
                    _profileImageView?.AddOutlineProvider(new CircleOutlineProvider());
                    // The ic_friends_avatar drawable is passed for both fallback arguments, with
                    // the application context as fallbackContext.
                    _profileImageView?.LoadImage(verifiedImageUrl, "ic_friends_avatar", "ic_friends_avatar", fallbackContext: _profileImageView?.Context?.ApplicationContext);
                    _nameTextView?.SetText(name);
                    _subtitleTextView?.SetText(subtitle);
                    // The extra line is visible only when showBestRangeSession is non-null, and it
                    // is drawn in the orange brand color.
                    _moreTextView?.IsVisible(showBestRangeSession != null);
                    _moreTextView?.SetText(showBestRangeSession);
                    _moreTextView?.SetTextColor(Colors.SyvaTroOrange.ToAndroidColor());
                });
            }

            public void BindPlayer(Friend friend)
            {
                friend?.Let(it =>
                {
                    var (_, _, name, subtitle, verifiedImageUrl, _, _, _, _) = it;
                    _profileImageView?.AddOutlineProvider(new CircleOutlineProvider());
                    _profileImageView?.LoadImage(verifiedImageUrl, "ic_friends_avatar", "ic_friends_avatar", fallbackContext: _profileImageView?.Context?.ApplicationContext);
                    _nameTextView?.SetText(name);
                    _subtitleTextView?.SetText(subtitle);

                    _moreTextView?.IsVisible(set: false);
                    _dotImageView?.IsVisible(set: false);
                });
            }
        }
    }
}
