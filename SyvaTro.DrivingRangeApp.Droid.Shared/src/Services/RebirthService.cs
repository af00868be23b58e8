using System;
using Android.App;
using Android.Content;
using Application = Android.App.Application;
using Runtime = Java.Lang.Runtime;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Services
{
    public static class RebirthService
    {
        public static void TriggerRebirth(Context context)
        {
            // A pending intent to the splash screen is scheduled 100 ms ahead, then the process
            // exits so the alarm relaunches the app.
            var intent = new Intent(context, typeof(SplashScreen));
            const int pendingIntentId = 13372106;
            // CancelCurrent replaces any earlier pending intent with the same id, so only one
            // relaunch is queued. It is marked immutable, as newer Android versions require a
            // mutability flag.
            var pendingIntent = PendingIntent.GetActivity(context, pendingIntentId, intent, PendingIntentFlags.CancelCurrent | PendingIntentFlags.Immutable);
            var alarmManager = (AlarmManager)context.GetSystemService(Context.AlarmService);
            alarmManager.Set(AlarmType.Rtc, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + 100, pendingIntent);
            Runtime.GetRuntime().Exit(0);
        }
    }
}
