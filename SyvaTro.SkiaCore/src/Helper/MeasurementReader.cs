/*
 * Loads a sample golf measurement for a shot type from a JSON resource embedded in the assembly
 * that defines ShotType. It adds a fixed Time property to the JSON, deserializes the result into a
 * Measurement and sorts its trajectory by start time.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyvaTro.Api.Measures.Golf;

namespace SyvaTro.SkiaCore.Helper
{
	public class MeasurementReader
	{
		public Measurement ReadMeasurement(ShotType shotType)
		{
			var resourceLocation = "";

			switch (shotType)
			{
				case ShotType.Short:
					resourceLocation = "SyvaTro.SkiaCore.Resources.measurement_1.json";
					break;

				case ShotType.Intermediate:
					resourceLocation = "SyvaTro.SkiaCore.Resources.measurement_3.json";
					break;

				case ShotType.Long:
					resourceLocation = "SyvaTro.SkiaCore.Resources.measurement_2.json";
					break;
			}

			var masurementAsJsonText = "";
			using (var stream = typeof(ShotType).Assembly.GetManifestResourceStream(resourceLocation))
			using (var streamReader = new StreamReader(stream))
			{
				masurementAsJsonText = streamReader.ReadToEnd();
			}

			var jobject = JObject.Parse(masurementAsJsonText);

			// JObject.Add throws if the resource already contains a Time property.
			jobject.Add("Time", "2017-11-30T16:25:19.8636045Z");

			var measurement = jobject.ToObject<Measurement>();

			// Sorting makes BallTrajectory chronological whatever its order in the file.
			measurement.BallTrajectory = measurement.BallTrajectory.OrderBy(t => t.TimeInterval.Start).ToArray();

			return measurement;
		}
	}
}
