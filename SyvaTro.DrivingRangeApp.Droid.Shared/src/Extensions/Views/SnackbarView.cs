/*
 * Wraps a Material Snackbar whose content is a custom layout with a text and an action button.
 * Callers set Text, ActionText and the two commands, then call Show. Show builds the snackbar on
 * first use, or again after its Java object has been released. The action button dismisses it and
 * runs ClickCommand. Dismissals other than timeouts run DismissCommand through SnackbarCallBack.
 * Text and ActionText are read only while the snackbar is being built.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Google.Android.Material.Snackbar;
using MvvmCross.Commands;
using System;
using Color = Android.Graphics.Color;
using View = Android.Views.View;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views
{
    public class SnackbarView : View
    {
        private readonly View _parentView;
        private readonly LayoutInflater _layoutInflater;
        private readonly int _bottomMargin;
        private readonly bool _isTablet;
        private readonly View _anchorView;
        private Snackbar _snackbar;
        private Button _actionButton;

        public IMvxCommand ClickCommand { get; set; }
        public IMvxCommand DismissCommand { get; set; }

        public string Text { get; set; }
        public string ActionText { get; set; }

        public SnackbarView(
            Context context,
            View parentView,
            int bottomMargin = 0,
            bool isTablet = false,
            View anchorView = null
        ) : base(context)
        {
            _parentView = parentView;
            _bottomMargin = bottomMargin;
            _isTablet = isTablet;
            _anchorView = anchorView;
            _layoutInflater = LayoutInflater.From(Context);
        }

        private void LoadSnackbar()
        {
            // Read from the parent's current width, so the parent must be laid out before the
            // first Show, or this is 0.
            var snackBarWidthInTablet = (int)(_parentView.Width * 0.4);

            // Empty text and a transparent background leave only the inflated custom view visible.
            // The duration is 5000 ms.
            _snackbar = Snackbar.Make(_parentView, string.Empty, 5000);
            _snackbar.View.SetBackgroundColor(Color.Transparent);

            if (_anchorView != null)
                _snackbar.SetAnchorView(_anchorView);

            var view = _layoutInflater.Inflate(Resource.Layout.SnackbarView, null);

            var textView = view.FindViewById<TextView>(Resource.Id.sbText);
            textView.Text = Text;

            _actionButton = view.FindViewById<Button>(Resource.Id.sbBtn);
            _actionButton.Text = ActionText;

            var snackBarLayout = (Snackbar.SnackbarLayout)_snackbar.View;
            var layoutParams = (FrameLayout.LayoutParams)snackBarLayout.LayoutParameters;
            // Side margins are 15 px. The bottom margin comes from the constructor.
            layoutParams.SetMargins(15, 0, 15, _bottomMargin);
            layoutParams.Height = ViewGroup.LayoutParams.WrapContent;
            layoutParams.Width = _isTablet ? snackBarWidthInTablet : ViewGroup.LayoutParams.MatchParent;

            if (_isTablet)
            {
                // Overrides the 15 px left margin to center the bar. For a 1000 px parent, the
                // width is 400 and the left margin 500 - 200 = 300.
                layoutParams.LeftMargin = _parentView.Width / 2 - (snackBarWidthInTablet / 2); //Centering Snackbar in tablets
            }

            snackBarLayout.LayoutParameters = layoutParams;

            snackBarLayout.AddView(view, 0);

            _actionButton.Click += OnActionClickedEvent;

            // The command is captured at build time, so a DismissCommand set later reaches this
            // callback only after a rebuild.
            _snackbar.AddCallback(new SnackbarCallBack(DismissCommand));
        }

        public void Show()
        {
            // A Handle of zero means the Java peer was released, so a new one is built. If it is
            // still visible or queued, DismissCommand runs before it is shown again.
            if (_snackbar == null || _snackbar.Handle == IntPtr.Zero)
                LoadSnackbar();
            else if (_snackbar.IsShownOrQueued)
                DismissCommand?.Execute();

            _snackbar.Show();
        }

        /// <summary>
        /// Dismiss here is a manual dismissal, not a timeout, so the callback also runs
        /// DismissCommand.
        /// </summary>
        private void OnActionClickedEvent(object obj, EventArgs eventArgs)
        {
            _snackbar.Dismiss();
            ClickCommand?.Execute();
        }

        public void Dismiss()
        {
            _snackbar.Dismiss();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_actionButton != null)
                {
                    _actionButton.Click -= OnActionClickedEvent;
                }

                _snackbar?.Dispose();
            }

            base.Dispose(disposing);
        }

        public class SnackbarCallBack : Snackbar.Callback
        {
            private readonly IMvxCommand _dismissCommand;

            public SnackbarCallBack(IMvxCommand dismissCommand)
            {
                _dismissCommand = dismissCommand;
            }

            public override void OnDismissed(Snackbar transientBottomBar, int e)
            {
                // Only an expired duration skips the command. Swipes, action clicks and calls to
                // Dismiss all run it.
                if (e != DismissEventTimeout)
                {
                    _dismissCommand?.Execute();
                }

                base.OnDismissed(transientBottomBar, e);
            }
        }
    }
}
