/*
 * Request body carrying the connection id used to subscribe to dynamic bay launch measurements.
 */
namespace SyvaTro.Api.Range.Abstractions.Models
{
	public class SubscribeToDynamicBayLaunchMeasurementsRequest
	{
		public string ConnectionId { get; set; }
	}
}
