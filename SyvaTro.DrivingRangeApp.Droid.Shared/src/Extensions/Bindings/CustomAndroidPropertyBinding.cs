/*
 * Central string names for custom binding target properties, so that each custom property is
 * referred to by the same constant wherever it is used.
 */
namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Bindings
{
 public static class CustomAndroidPropertyBinding
 {
  public const string View_FocusChanged = "FocusChanged";
  public const string View_TestIdentifier = "TestIdentifier";
  public const string CardView_CardViewBackgroundColor = "CardViewBackgroundColor";
  public const string VideoView_VideoUri = "VideoUri";
  public const string View_BackgroundResource = "BackgroundResource";

  // TextView
  public const string TextView_TextColor = "TextColor";
  public const string TextView_TextAppearance = "TextAppearance";

  /// <summary>
  /// Plain names such as Enabled and Text are not unique on their own, so each one identifies a
  /// binding only together with the view type it is paired with.
  /// </summary>
  public const string BigButton_Enabled = "Enabled";

  public const string TextInputLayout_ValidationType = "ValidationType";
  public const string TextView_TextUnderlined = "TextUnderlined";

  public const string QuavitoTextInput_Text = "Text";
  public const string ImageView_ImagePath = "ImagePath";
 }
}
