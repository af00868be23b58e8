/*
 * Turns an inflated my_bag_button layout into one clickable control with a title and an async
 * command. Init inflates the layout into this view and attaches a click handler to the view
 * returned by the inflater, which is the control itself. A tap anywhere on the control therefore
 * runs ClickCommand when the command allows it. Dispose detaches that handler. The constructor
 * that takes a Java handle skips Init.
 */
namespace SyvaTro.DrivingRangeApp.Droid.Views.Player.Profile
{
    using System;
    using Android.Content;
    using Android.Runtime;
    using Android.Util;
    using Android.Views;
    using Android.Views.InputMethods;
    using AndroidX.AppCompat.Widget;
    using AndroidX.ConstraintLayout.Widget;
    using Android.Widget;
    using MvvmCross.Commands;

    [Register("syvatro.drivingrangeapp.droid.views.player.PlayerProfileMyBagButton")]
    public class PlayerProfileMyBagButton : ConstraintLayout
    {
        private AppCompatTextView _buttonTitleView;

        private View _buttonContainerView;

        protected PlayerProfileMyBagButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public PlayerProfileMyBagButton(Context context) : base(context)
        {
            Init(context);
        }

        public PlayerProfileMyBagButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(context);
        }

        public PlayerProfileMyBagButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init(context);
        }

        public PlayerProfileMyBagButton(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Init(context);
        }

        /// <summary>
        /// This can be set at any time, because the click handler reads it again on each tap and no
        /// resubscription is needed.
        /// </summary>
        public IMvxAsyncCommand ClickCommand { get; set; }

        public string ButtonTitle
        {
            get => _buttonTitleView.Text;

            set => _buttonTitleView.Text = value;
        }

        private void Init(Context context)
        {
            LayoutInflater layoutInflater = LayoutInflater.FromContext(context);

            // With attachToRoot true, Inflate returns this control, so _buttonContainerView is the
            // whole button and not the layout's own root.
            _buttonContainerView = layoutInflater.Inflate(Resource.Layout.my_bag_button, this, true);
            InitializeUi();
        }

        private void InitializeUi()
        {
            // The handler is attached before the title lookup, and Dispose removes it again when
            // disposing.
            _buttonContainerView.Click += OnMyBagButtonClicked;
            _buttonTitleView = _buttonContainerView.FindViewById<AppCompatTextView>(Resource.Id.view_my_bag_button_title);
        }

        private void OnMyBagButtonClicked(object obj, EventArgs eventArgs)
        {
            if (ClickCommand != null && ClickCommand.CanExecute())
            {
                // Execute is called without awaiting, so the click handler returns while the async
                // command may still be running.
                ClickCommand.Execute();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _buttonContainerView.Click -= OnMyBagButtonClicked;
            }

            base.Dispose(disposing);
        }
    }
}
