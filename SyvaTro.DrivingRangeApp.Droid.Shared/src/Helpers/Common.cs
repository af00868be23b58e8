/*
 * Shared constants: request codes for permission and picture-editing results, a 5dp button corner
 * radius, and the notification channel's id and description.
 */
namespace SyvaTro.DrivingRangeApp.Droid.Shared.Helpers
{
 public static class Common
 {
  public const int PermissionsRequestCode = 90;
  public const int ButtonRadiusDp = 5;
  public const int ModifyPictureRequestCode = 99;
  public const string NotificationChannelId = "_TM_DrivingRange_Notification_Channel";
  public const string NotificationChannelDescription = "TM Driving Range Notification Channel";
 }
}
