/*
 * Keeps an ongoing notification posted so the app runs as a foreground service. On Android O and
 * later, OnCreate registers a notification channel and stores its id. OnStartCommand then builds
 * the notification on that channel and promotes the service to the foreground; tapping the
 * notification opens ActivityFlowHostView. The static IsRunning flag is set on start and cleared
 * in OnDestroy. Removing the app's task ends the whole process.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using AndroidX.Core.App;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Services
{
    [Register("syvatro.drivingrangeapp.services.ActivityForegroundService")]
    [Service(ForegroundServiceType = ForegroundService.TypeDataSync | ForegroundService.TypeMediaPlayback)]
    public class ActivityForegroundService : Service
    {
        /// <summary>
        /// Static, so it is shared by every instance: it is true from the first OnStartCommand
        /// until OnDestroy and is never locked.
        /// </summary>
        public static bool IsRunning { get; set; }
        /// <summary>
        /// Stays null below API 26, because the channel is created only there; SetChannelId is
        /// guarded by the same version check.
        /// </summary>
        private string _notificationChannelId;

        public override void OnCreate()
        {
            base.OnCreate();

            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                var notificationManager = (NotificationManager)GetSystemService(NotificationService);

                var channel = new NotificationChannel("Default", Strings.StateManagementService_Description, NotificationImportance.Default)
                {
                    LightColor = (int)Color.Transparent,
                    LockscreenVisibility = NotificationVisibility.Public
                };

                notificationManager.CreateNotificationChannel(channel);
                _notificationChannelId = channel.Id;
            }
        }

        public override IBinder? OnBind(Intent? intent)
        {
            // Binding is not supported, so the service only runs when started.
            return null;
        }

        public override void OnTaskRemoved(Intent? rootIntent)
        {
            base.OnTaskRemoved(rootIntent);
            // Swiping the app out of recents kills the entire process, which also stops this
            // service and its notification.
            Process.KillProcess(Process.MyPid());
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            IsRunning = false;
            this.Dispose();
        }

        [return: GeneratedEnum]
        public override StartCommandResult OnStartCommand(Intent? intent, [GeneratedEnum] StartCommandFlags flags, int startId)
        {
            IsRunning = true;

            // "Default" is the same id that OnCreate gives the channel.
            var builder = new NotificationCompat.Builder(this, "Default")
               .SetContentText(Strings.ReturnToSyvaTroRangeText)
               .SetSmallIcon(Resource.Drawable.ic_stat_onesignal_default)
               .SetContentIntent(BuildIntentToShowMainActivity())
               .SetColorized(true)
               .SetColor(Colors.SyvaTroOrange.ToAndroidColor())
               .SetOngoing(true);

            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                builder.SetChannelId(_notificationChannelId);
            }

            var notification = builder.Build();
            // The fixed id 1 means a repeated start command replaces the same notification instead
            // of adding a second one.
            StartForeground(1, notification);

            // The system will not recreate the service on its own if it kills it.
            return StartCommandResult.NotSticky;
        }

        PendingIntent BuildIntentToShowMainActivity()
        {
            var notificationIntent = new Intent(this, typeof(ActivityFlowHostView));
            // The pending intent is marked immutable, as newer Android versions require a mutability flag.
            return PendingIntent.GetActivity(this, 0, notificationIntent, PendingIntentFlags.Immutable);
        }
    }
}
