/*
 * Menu item that passes context, menu type, text and image resource to the MenuItem base and also
 * keeps a GameRenderingType, fixed at construction and exposed read-only.
 */
using Android.Content;
using Android.Views;
using SyvaTro.DrivingRangeApp.Models.Games.GameRenderings;
using SyvaTro.DrivingRangeApp.Models.SelectableViews;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views
{
	public class GameViewSelectionMenuItem : MenuItem
	{
		public GameRenderingType GameRenderingType { get; }

		public GameViewSelectionMenuItem(Context context, GameRenderingType renderingType, MenuType type, string text, int imageresource) : base(context, type, text, imageresource)
		{
			GameRenderingType = renderingType;
		}
	}
}
