/*
 * Wraps a UPnP device description XML document and reads values from it by element name. GetAsync
 * downloads the document using a client from the given factory, throws on a non-success status,
 * and parses the body, logging before rethrowing any error. The string indexer puts the name into
 * the device namespace. The XName indexer returns the text of the first matching element anywhere
 * in the document, or null if none exists.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using SyvaTro.Api.Devices.Logging;
using SyvaTro.Api.Devices.Net.Http;

namespace SyvaTro.Api.Devices.Net.Ssdp
{
	public class SsdpDocument
	{
		private static readonly ILog Log = LogProvider.For<SsdpDocument>();

		public static readonly XNamespace DefaultNamespace = XNamespace.Get("urn:schemas-upnp-org:device-1-0");
		private readonly XDocument _doc;

		public SsdpDocument(Uri address, XDocument doc)
		{
			Address = address;
			_doc = doc;
		}

		public Uri Address { get; }

		public string this[string name] => this[DefaultNamespace + name];

		public string this[XName name] => _doc.Descendants().Where(x => x.Name == name).Select(x => x.Value).FirstOrDefault();

		public string DeviceType => this["deviceType"];

		/// <summary>
		/// Throws when the element is missing or holds a relative address, because the Uri
		/// constructor needs an absolute string.
		/// </summary>
		public Uri PresentationUrl => new Uri(this["presentationURL"]);

		public string FriendlyName => this["friendlyName"];

		public string SerialNumber => this["serialNumber"];

		public static async Task<SsdpDocument> GetAsync(IHttpFactory httpFactory, Uri uri, CancellationToken cancellationToken)
		{
			try
			{
				Log.TraceFormat("Fetching UPnP Device Description from {0}", uri);

				using (var httpClient = httpFactory.Create())
				using (var response = await httpClient.GetAsync(uri, cancellationToken).ConfigureAwait(false))
				{
					// A non-success status throws here and is logged by the outer catch as a fetch
					// failure.
					response.EnsureSuccessStatusCode();
					try
					{
						var stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
						return new SsdpDocument(uri, XDocument.Load(stream));
					}
					catch(Exception ex)
					{
						// A parse failure is logged here and then logged again by the outer catch
						// as it passes through.
						Log.ErrorException("Failed to parse Device Description", ex);
						throw;
					}
				}
			}
			catch (Exception ex)
			{
				Log.ErrorException("Failed to fetch Device Description", ex);
				throw;
			}
		}
	}
}
