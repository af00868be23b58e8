/*
 * Invisible activity that finishes at once with an OK result whose "remove_picture" extra is true.
 * When ImagePicker lists it in its chooser, picking it reports a removal instead of an image.
 */
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.AppCompat.App;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI
{
    [Activity(Theme = "@android:style/Theme.NoDisplay", Icon = "@drawable/ic_menu_close", Label = "@string/remove_photo")]
    public class DeleteProfileImageActivity : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var resultIntent = new Intent();
            resultIntent.PutExtra("remove_picture", true);
            SetResult(Result.Ok, resultIntent);
            Finish();
        }
    }
}
