/*
 * Extension methods that read firmware status from a tracker and upload a firmware image over its
 * HTTP API. Unless force is set, UpdateFirmware first sends a test POST, then posts the stream as
 * a multipart file. If a progress sink is given, requests go through a separate client built
 * around a ProgressMessageHandler so that send progress can be reported. Otherwise the tracker's
 * ApiClient is used directly.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Handlers;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SyvaTro.Api.Data;
using SyvaTro.Api.Devices.Net.Http;
using System.ComponentModel;
using System.Threading;

namespace SyvaTro.Api.Devices
{
    public static class TrackerFirmwareMixin
    {
        public static async Task<FirmwareStatus> GetFirmwareStatus(this ITracker tracker)
        {
            var result = await tracker.ApiClient.GetAsync<FirmwareStatus>("FirmwareStatus");
            return result;
        }

        public static async Task UpdateFirmware(this ITracker tracker, Stream stream, IProgress<ProgressChangedEventArgs> progress = null, CancellationToken cancellationToken = default, bool force = false)
        {
            // Starts as a no-op, so the finally block can always unsubscribe it, even when no
            // progress sink was given.
            var progressHandler = new EventHandler<HttpProgressEventArgs>((sender, args) => { });
            var pmh = new ProgressMessageHandler();

            try
            {
                HttpClient httpClient;

                if (progress == null)
                {
                    httpClient = tracker.ApiClient;
                }
                else
                {
                    progressHandler = (sender, args) => { progress.Report(args); };
                    httpClient = tracker.CreateHttpClient(tracker.ApiClient.BaseAddress, new[] { pmh });
                    // With this setting the default client timeout no longer applies; only
                    // cancellationToken or a failure ends the request.
                    httpClient.Timeout = Timeout.InfiniteTimeSpan;
                    pmh.HttpSendProgress += progressHandler;
                }

                if (!force)
                {
                    // The test=1 post has an empty body, so the device is asked before any image
                    // bytes are sent. A failure status turns the JSON Message field of the
                    // response into a TrackerException.
                    var response = await httpClient.PostAsync("Firmware?test=1", new StringContent(""), cancellationToken);
                    if (!response.IsSuccessStatusCode)
                    {
                        var content = JObject.Parse(await response.Content.ReadAsStringAsync());
                        throw new TrackerException((string)content["Message"]);
                    }
                }

                using (var content = new MultipartFormDataContent())
                {
                    using (var fileContent = new StreamContent(stream))
                    {
                        // The image is sent as a single form-data part named file.
                        fileContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = "file", FileName = "filename.ext" };
                        content.Add(fileContent);
                        // force=1 is added only when the test post was skipped, so a forced update
                        // is both unchecked here and flagged to the device.
                        var response = await httpClient.PostAsync("Firmware" + (force ? "?force=1" : ""), content, cancellationToken);
                        if (!response.IsSuccessStatusCode)
                        {
                            var resp = JObject.Parse(await response.Content.ReadAsStringAsync());
                            throw new TrackerException((string)resp["Message"]);
                        }
                        return;
                    }
                }
            }
            finally
            {
                // Detaching lets pmh drop its reference to the caller's progress sink. When no
                // sink was given, this removes a handler that was never attached, which is a
                // no-op.
                pmh.HttpSendProgress -= progressHandler;
            }
        }
    }
}
