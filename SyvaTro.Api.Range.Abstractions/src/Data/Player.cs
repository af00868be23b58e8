/*
 * Id and display name of the player on a stroke or live trajectory.
 */
namespace SyvaTro.Api.Range.Abstractions.Data
{
	public class Player
	{
		public string Id { get; set; }

		public string Name { get; set; }
	}
}
