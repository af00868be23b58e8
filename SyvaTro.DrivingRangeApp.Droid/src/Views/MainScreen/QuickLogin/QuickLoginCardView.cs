/*
 * A custom ConstraintLayout that inflates a card layout into itself, rounds the corners of its
 * image child, and offers settable text plus an ICommand that runs on tap. Each constructor that
 * takes a Context runs Initialize. Initialize finds both child views and throws if either is
 * missing, so QuickLoginText works right after construction. Setting OnCardClickedCommand stores
 * the command and hooks the view's Click event to OnCardClicked. OnCardClicked checks CanExecute
 * before executing. Dispose unhooks that handler.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using System;
using System.Windows.Input;
using SyvaTro.AppCore.UiHelpers.OutlineProviders;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using Context = Android.Content.Context;
using View = Android.Views.View;

namespace SyvaTro.DrivingRangeApp.Droid.Views.MainScreen.QuickLogin
{
    [Register("syvatro.drivingrangeapp.droid.views.QuickLoginCard")]
    public class QuickLoginCardView : ConstraintLayout
    {
        private TextView _quickLoginTextView;
        private ICommand _onCardClickedCommand;

        public string QuickLoginText
        {
            get => _quickLoginTextView.Text;
            set => _quickLoginTextView.Text = value;
        }

        public ICommand OnCardClickedCommand
        {
            get => _onCardClickedCommand;
            set
            {
                _onCardClickedCommand = value;
                // Removing the handler before adding it keeps exactly one subscription, however
                // often the command is reassigned. Removing a handler that is not attached does
                // nothing.
                Click -= OnCardClicked;
                Click += OnCardClicked;
            }
        }

        /// <summary>
        /// The runtime uses this constructor to wrap an existing Java object. It does not run
        /// Initialize, so the child view field is not set here.
        /// </summary>
        protected QuickLoginCardView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public QuickLoginCardView(Context context) : base(context)
        {
            Initialize(context);
        }

        public QuickLoginCardView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context);
        }

        public QuickLoginCardView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs,
            defStyleAttr)
        {
            Initialize(context);
        }

        public QuickLoginCardView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context,
            attrs, defStyleAttr, defStyleRes)
        {
            Initialize(context);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Click -= OnCardClicked;
            }

            base.Dispose(disposing);
        }

        private void Initialize(Context context)
        {
            // With attachToRoot true, the inflated children become children of this view and
            // Inflate returns this view. The lookups below therefore search inside it.
            var view = LayoutInflater.From(context)?.Inflate(Resource.Layout.include_quick_login_card, this, true);
            var imageView = view?.FindViewById<ImageView>(Resource.Id.imageView);
            _quickLoginTextView = view?.FindViewById<TextView>(Resource.Id.textView);

            if (imageView == null || _quickLoginTextView == null)
                throw new Java.IO.InvalidObjectException("child views are null, cannot use them.");

            // The 8 dp radius is converted to pixels for the current context. Setting
            // ClipToOutline is what makes the image content follow the rounded outline.
            imageView.OutlineProvider = new RoundedCornersOutlineProvider(Conversions.DpToPx(cornerRadius: 8, Context));
            imageView.ClipToOutline = true;
        }

        private void OnCardClicked(object sender, EventArgs e)
        {
            // Both calls pass null as the parameter. A null command, or one whose CanExecute is
            // false, makes the tap do nothing.
            if (_onCardClickedCommand != null && _onCardClickedCommand.CanExecute(null))
            {
                _onCardClickedCommand.Execute(null);
            }
        }
    }
}
