/*
 * Shows an InputValidationType on a TextInputLayout. Each time a value is set, the layout's error
 * text view is first resized to the display width minus 80dp, and its text is fitted to that
 * width. The EditText's trailing compound drawable then shows a confirmed icon, a warning icon or
 * nothing.
 */
using Android.App;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Graphics.Drawables;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using Google.Android.Material.TextField;
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Bindings
{
 public class TextInputLayoutCompoundDrawableTargetBinding : MvxTargetBinding<TextInputLayout, InputValidationType>
 {
  private readonly TextInputLayout _target;

  public TextInputLayoutCompoundDrawableTargetBinding(TextInputLayout target) : base(target)
  {
   _target = target;
  }

  protected override void SetValue(InputValidationType value)
  {
   // Looks up the Material error text view by its id. The resizing below runs on every set, before
   // the icon is chosen, and is skipped when no window manager is returned.
   var errorMessage = _target.FindViewById<AppCompatTextView>(Resource.Id.textinput_error);
   var windowManager = Android.App.Application.Context.GetSystemService(Service.WindowService).JavaCast<IWindowManager>();
   if (windowManager != null)
   {
    var displayMetrics = new DisplayMetrics();
    windowManager.DefaultDisplay.GetMetrics(displayMetrics);

    var padding = (int)Conversions.DpToPx(80f, _target.Context);
    // With a 1080px-wide display and a padding of 220px, the error text is given a fixed width of
    // 860px and wraps its content vertically.
    errorMessage.LayoutParameters = new FrameLayout.LayoutParams(displayMetrics.WidthPixels - padding, ViewGroup.LayoutParams.WrapContent);
    errorMessage.AdjustTextSize(displayMetrics.WidthPixels - padding, 0, (int)Conversions.DpToPx(12f, _target.Context), 4);
   }

   // Uninitialized and any unlisted value both clear all four compound drawables. Only the third
   // slot, the right side, is ever filled.
   switch (value)
   {
    case InputValidationType.Uninitialized:
     _target.EditText.SetCompoundDrawablesWithIntrinsicBounds(null, null, null, null);
     break;
    case InputValidationType.Success:
     _target.EditText.SetCompoundDrawablesWithIntrinsicBounds(null, null, Application.Context.GetDrawable(Resource.Drawable.ic_confirmed), null);
     break;
    case InputValidationType.Error:
     _target.EditText.SetCompoundDrawablesWithIntrinsicBounds(null, null, Application.Context.GetDrawable(Resource.Drawable.ic_warning), null);
     break;
    default:
     _target.EditText.SetCompoundDrawablesWithIntrinsicBounds(null, null, null, null);
     break;
   }
  }

  public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;
 }
}
