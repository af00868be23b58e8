/*
 * Shows an illustrated friends state in a vertical layout. It inflates its layout into itself,
 * caches the illustration, title, message and button views, and centres its content with default
 * vertical padding. SetState renders the message as compact HTML after TranslateFormat with the
 * "settings" key and the bolded privacy-settings string. It sets the illustration from a drawable
 * file name. The title and button are shown only when their values are non-null.
 */
using Android.Content;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Extensions.Translation;
using SyvaTro.DrivingRangeApp.Resources;

namespace SyvaTro.DrivingRangeApp.Droid.Widgets.Android
{
    [Register("syvatro.drivingrangeapp.droid.widgets.FriendsStateView")]
    public class FriendsStateView : LinearLayout
    {
        //properties
        private ImageView? _illustrationImageView;
        private TextView? _titleTextView;
        private TextView? _messageTextView;
        private Button? _getStartedButton;

        //constructors
        public FriendsStateView(Context context) : base(context)
        {
            Init();
        }

        public FriendsStateView(Context context, IAttributeSet? attrs) : base(context, attrs)
        {
            Init();
        }

        public FriendsStateView(Context context, IAttributeSet? attrs, int defStyleAttr) : base(context, attrs,
            defStyleAttr)
        {
            Init();
        }

        public FriendsStateView(Context context, IAttributeSet? attrs, int defStyleAttr, int defStyleRes) : base(
            context, attrs, defStyleAttr, defStyleRes)
        {
            Init();
        }

        private void Init()
        {
            LayoutInflater.From(Context)?.Inflate(Resource.Layout.friends_state_view, this, true)?.Let(it =>
            {
                _illustrationImageView = it.FindViewById<ImageView>(Resource.Id.illustrationImageView);
                _titleTextView = it.FindViewById<TextView>(Resource.Id.titleTextView);
                _messageTextView = it.FindViewById<TextView>(Resource.Id.messageTextView);
                _getStartedButton = it.FindViewById<Button>(Resource.Id.getStartedButton);

                // If Context or Resources is null, the padding falls back to 0.
                var padding = Context?.Resources?.GetDimensionPixelSize(Resource.Dimension.default_padding) ?? default;
                SetPadding(0, padding, 0, padding);
                Orientation = Orientation.Vertical;
                SetGravity(GravityFlags.Center);
            });
        }

        public void SetState(State state)
        {
            var (message, illustration, title, buttonText) = state;

            // ModeCompact makes Html.FromHtml separate block elements with single line breaks
            // instead of blank lines.
            _messageTextView?.SetText(Html.FromHtml(
                message.TranslateFormat("settings",
                    Strings.SettingPrivacy.ToHTMLBold()),
                FromHtmlOptions.ModeCompact));

            // If the drawable lookup returns null, resource id 0 is passed to SetImageResource.
            _illustrationImageView?.SetImageResource(Context?.GetDrawableIdByFileName(illustration, Resources) ?? default);

            _titleTextView?.SetText(title);
            // Only null hides the title; an empty string still counts as present and stays
            // visible.
            _titleTextView?.IsVisible(title is not null);

            _getStartedButton?.SetText(buttonText);
            _getStartedButton?.IsVisible(buttonText is not null);
        }

        /// <summary>
        /// Title and ButtonText default to null, so a state built from only a message and an
        /// illustration hides both of them.
        /// </summary>
        public record State(string Message, string Illustration, string? Title = null, string? ButtonText = null);
    }
}
