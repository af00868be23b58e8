/*
 * Tag on a ProStroke, holding group, origin and value strings.
 */
namespace SyvaTro.Api.Range.Abstractions.Data
{
	public class StrokeTag
	{
		public string group { get; set; }

		public string origin { get; set; }

		public string value { get; set; }
	}
}
