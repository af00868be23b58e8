/*
 * Request body carrying the connection id used to unsubscribe from dynamic bay launch
 * measurements.
 */
namespace SyvaTro.Api.Range.Abstractions.Models
{
	public class UnsubscribeFromDynamicBayLaunchMeasurementsRequest
	{
		public string ConnectionId { get; set; }
	}
}
