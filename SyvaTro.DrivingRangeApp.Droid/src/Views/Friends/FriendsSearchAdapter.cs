/*
 * Shows Friend rows in a ListAdapter; its DiffCallback lets list updates match items by Id and
 * compare contents with Friend's equality. Rows are inflated from a layout, and Bind fills the
 * avatar image, name and handicap text. A tap is resolved through the attached RecyclerView to the
 * row's current adapter position, then to its Friend, which goes to the click callback.
 * OnAttachedToRecyclerView must have run before any tap, because the click handler reads
 * _recyclerView.
 */
using System;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using SyvaTro.AppCore.ImageLoading;
using SyvaTro.AppCore.UiHelpers.OutlineProviders;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.Friends;
using Object = Java.Lang.Object;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Friends
{
    public class FriendsSearchAdapter : ListAdapter
    {
        private readonly Action<Friend> _onRowClicked;

        private RecyclerView _recyclerView;

        public FriendsSearchAdapter(DiffUtil.ItemCallback diffCallback, Action<Friend> onRowClicked)
            : base(diffCallback)
        {
            _onRowClicked = onRowClicked;
        }

        public override void OnAttachedToRecyclerView(RecyclerView recyclerView)
        {
            // Kept so that click handling can turn a tapped view back into an adapter position.
            _recyclerView = recyclerView;
            base.OnAttachedToRecyclerView(recyclerView);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (holder is ItemViewHolder viewHolder)
            {
                viewHolder.Bind(GetItem(position).Cast<Friend>());
                // Removing before adding leaves a recycled view with exactly one handler. The
                // handler reads the position at click time, so it never uses a stale position from
                // an earlier bind.
                viewHolder.ItemView.Click -= OnRowClicked;
                viewHolder.ItemView.Click += OnRowClicked;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Inflates against the parent to get its layout params, but with attachToRoot false
            // because the RecyclerView attaches the view itself.
            var view = LayoutInflater.From(parent.Context)?.Inflate(Resource.Layout.FriendsRowView, parent, false);
            return new ItemViewHolder(view);
        }

        protected override Object GetItem(int position)
        {
            return base.GetItem(position);
        }

        private void OnRowClicked(object sender, EventArgs e)
        {
            var position = _recyclerView.GetChildAdapterPosition((View)sender);
            // NoPosition means the view is no longer tied to an adapter item, for example while it
            // is being removed, so the tap is ignored.
            if (position == RecyclerView.NoPosition)
            {
                return;
            }
            var friend = GetItem(position).Cast<Friend>();
            if (friend != null)
            {
                _onRowClicked.Invoke(friend);
            }
        }

        private class ItemViewHolder : RecyclerView.ViewHolder
        {
            private readonly ImageView _profileImageView;
            private readonly TextView _nameTextView;
            private readonly TextView _subtitleTextView;
            private readonly TextView _moreTextView;

            public ItemViewHolder(View itemView)
                : base(itemView)
            {
                itemView.AddRipple();
                _profileImageView = itemView?.FindViewById<ImageView>(Resource.Id.did_profile_image);
                _nameTextView = itemView?.FindViewById<TextView>(Resource.Id.did_name_text_view);
                _subtitleTextView = itemView?.FindViewById<TextView>(Resource.Id.did_handicap_text_view);
                _moreTextView = itemView?.FindViewById<TextView>(Resource.Id.did_availability_text_view);
            }

            public void Bind(Friend friend)
            {
                friend?.Let(it =>
                {
                    // Deconstructs the Friend and keeps only its third, fourth and fifth
                    // components: name, handicap and profile image URL.
                    var (_, _, name, handicap, profileImageUrl, _, _, _, _) = it;
                    _profileImageView?.LoadImage(profileImageUrl, "ic_friends_avatar", "ic_friends_avatar");
                    _nameTextView?.SetText(name);
                    _subtitleTextView?.SetText(handicap);
                    _profileImageView?.AddOutlineProvider(new CircleOutlineProvider());
                });
            }
        }

        public class DiffCallback : DiffUtil.ItemCallback
        {
            public override bool AreContentsTheSame(Object p0, Object p1)
            {
                var old = p0.Cast<Friend>();
                var newItem = p1.Cast<Friend>();
                // Uses Friend's == operator, so whether contents count as the same follows however
                // Friend defines equality.
                return old == newItem;
            }

            public override bool AreItemsTheSame(Object p0, Object p1)
            {
                var old = p0.Cast<Friend>();
                var newItem = p1.Cast<Friend>();
                // Rows are the same item when their Ids match; if both casts give null, both sides
                // are null and the result is also true.
                return old?.Id == newItem?.Id;
            }
        }
    }
}
