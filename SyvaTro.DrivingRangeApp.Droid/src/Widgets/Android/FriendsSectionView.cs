/*
 * Builds the friends section card. It inflates its layout into itself, gives itself a white
 * background, a ripple and a rounded outline, and caches its title, info, add-icon and chip-group
 * children. SetState fills both texts and colours the info text orange when there are requests,
 * gray otherwise. Visibility of the add image and the chip group is toggled on whether Images is
 * null or empty. When Images has entries, the chip group is rebuilt with one loaded avatar image
 * per entry.
 */
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using Google.Android.Material.Chip;
using Google.Android.Material.ImageView;
using SyvaTro.AppCore.ImageLoading;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Droid.Shared.Shared.Classes;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Extensions;
using ColorExtensions = SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.ColorExtensions;

namespace SyvaTro.DrivingRangeApp.Droid.Widgets.Android
{
    [Register("syvatro.drivingrangeapp.droid.widgets.FriendsSectionView")]
    public class FriendsSectionView : ConstraintLayout
    {
        //properties
        private TextView? _friendsTextView;
        private TextView? _infoTextView;
        private ShapeableImageView? _addImageView;
        private ChipGroup? _chipGroup;

        //constructors
        public FriendsSectionView(Context context) : base(context)
        {
            // Every constructor calls Init, so the view is set up both when built in code and when
            // inflated from XML.
            Init();
        }

        public FriendsSectionView(Context context, IAttributeSet? attrs) : base(context, attrs)
        {
            Init();
        }

        public FriendsSectionView(Context context, IAttributeSet? attrs, int defStyleAttr) : base(context, attrs,
            defStyleAttr)
        {
            Init();
        }

        public FriendsSectionView(Context context, IAttributeSet? attrs, int defStyleAttr, int defStyleRes) : base(
            context, attrs, defStyleAttr, defStyleRes)
        {
            Init();
        }

        private void Init()
        {
            // attachToRoot is true, so the layout's children become children of this view. If
            // inflation yields null, the fields stay null and every ?. call in SetState does
            // nothing.
            LayoutInflater.From(Context)?.Inflate(Resource.Layout.friends_section_view, this, true)?.Let(it =>
            {
                it.AddRipple();
                SetBackgroundColor(Color.White);
                AddOutlineProvider(new RoundedCornersOutlineProvider(Context!, 8));
                
                _friendsTextView = it.FindViewById<TextView>(Resource.Id.friendsTextView);
                _infoTextView = it.FindViewById<TextView>(Resource.Id.infoTextView);
                _addImageView = it.FindViewById<ShapeableImageView>(Resource.Id.addImageView);
                _chipGroup = it.FindViewById<ChipGroup>(Resource.Id.chipGroup);
            });
        }

        public void SetState(State state)
        {
            var (title, subtitle, hasRequests, images) = state;

            _friendsTextView?.SetText(title);
            _infoTextView?.SetText(subtitle);
            _infoTextView?.SetTextColor(hasRequests switch
            {
                true => Colors.SyvaTroOrange.ToAndroidColor(),
                false => Colors.LightGrayTextColor.ToAndroidColor()
            });

            _addImageView?.IsVisible(images.IsNullOrEmpty());
            _chipGroup?.IsHidden(images.IsNullOrEmpty());

            // On an empty image list the method returns before clearing, so previously added
            // avatars remain in the chip group.
            if (images.IsNullOrEmpty()) return;

            // Old avatars are removed before new ones are added, so repeated SetState calls do not
            // accumulate images.
            if (_chipGroup?.ChildCount > 0) _chipGroup?.RemoveAllViews();

            foreach (var image in images)
            {
                // The view is inflated with this as parent but not attached, so it gets layout
                // params, and is then added to the chip group.
                var imageView = LayoutInflater.From(Context)
                    ?.Inflate(Resource.Layout.image_view, this, false) as ShapeableImageView;

                // The same drawable name is passed for both name arguments. Caching uses
                // CacheType.All and the application context.
                imageView?.LoadImage(image, "ic_friends_avatar", "ic_friends_avatar",
                    cacheType: GlideExtensions.CacheType.All, context: Context?.ApplicationContext);

                _chipGroup?.AddView(imageView);
            }
        }

        /// <summary>
        /// SetState deconstructs this record positionally, so reordering its parameters changes
        /// which value lands where.
        /// </summary>
        public record State(string Title, string Subtitle, bool HasRequests, string[] Images);
    }
}
