/*
 * Finds devices on the local network with SSDP. One UDP socket is opened per usable network
 * interface; each socket joins the SSDP multicast group and starts a background receive loop, and
 * then an M-SEARCH for the requested device type is multicast on every socket over several rounds.
 * Replies with a matching ST are parsed for LOCATION and USN, deduplicated by USN in a map shared
 * by all loops, and each new LOCATION goes to the caller's callback. When the rounds end or the
 * caller cancels, the loops are cancelled and the sockets closed; the other overloads only supply
 * defaults or collect results into an array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Devices.Logging;

namespace SyvaTro.Api.Devices.Discovery
{
    public sealed class SimpleServiceDiscovery
    {
        private static readonly ILog Log = LogProvider.For<SimpleServiceDiscovery>();

        /// <summary>
        /// Uses the SyvaTro device type with no cancellation, so it returns only after the full
        /// search period.
        /// </summary>
        public static Task<string[]> SearchAsync()
        {
            return SearchAsync("urn:schemas-upnp-org:device:SyvaTro:1", CancellationToken.None);
        }

        /// <param name="cancellationToken">Optional cancellation token to stop discovery. By default the discovery will run for 15 seconds.</param>
        public static Task<string[]> SearchAsync(CancellationToken cancellationToken)
        {
            return SearchAsync("urn:schemas-upnp-org:device:SyvaTro:1", cancellationToken);
        }

        public static async Task<string[]> SearchAsync(string deviceType, CancellationToken cancellationToken)
        {
            // Add runs inside the lock on the shared USN map, so replies arriving on different
            // sockets never add at the same time; the array is taken after the search task
            // completes.
            var devices = new List<string>();
            await SearchAsync(devices.Add, deviceType, cancellationToken);

            return devices.ToArray();
        }

        public static Task SearchAsync(Action<string> callback)
        {
            // Checked here so that a null callback throws synchronously instead of faulting the
            // returned task.
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            return SearchAsync(callback, "urn:schemas-upnp-org:device:SyvaTro:1", CancellationToken.None);
        }

        public static Task SearchAsync(Action<string> callback, CancellationToken cancellationToken)
        {
            return SearchAsync(callback, "urn:schemas-upnp-org:device:SyvaTro:1", cancellationToken);
        }

        public static Task SearchAsync(Action<string> callback, string deviceType)
        {
            return SearchAsync(callback, deviceType, CancellationToken.None);
        }

        public static async Task SearchAsync(Action<string> callback, string deviceType, CancellationToken cancellationToken)
        {
            // https://tools.ietf.org/html/draft-cai-ssdp-v1-03
            // https://thecodecache.net/14892910/c%23-send-discovery-message-for-upnp-ssdp-in-system-net-httpclient
            // https://www.iana.org/assignments/multicast-addresses/multicast-addresses.xhtml
            var messageCanceler = new CancellationTokenSource();
            // The receive loops watch this linked token, so they stop when the caller cancels or
            // when the finally block cancels messageCanceler.
            var linkedCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, messageCanceler.Token);

            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            if (deviceType == null)
            {
                throw new ArgumentNullException(nameof(deviceType));
            }

            var uriMap = new Dictionary<string, string>();

            // Get only interfaces that are able of UDP multicast
            var all = NetworkInterface.GetAllNetworkInterfaces();
            // On Windows, receive-only interfaces are excluded; on other platforms only the Up
            // state is checked.
            var interfaces = all.Where(i => Environment.OSVersion.Platform != PlatformID.Win32NT || !i.IsReceiveOnly).Where(i => i.OperationalStatus == OperationalStatus.Up).ToArray();

            if (!interfaces.Any())
            {
                // The single null entry makes the loop below open one socket that is bound to
                // IPAddress.Any.
                interfaces = new NetworkInterface[1];
                // In lack of interface built for multicast, have on socket use a null interface see
                // https://cs.calvin.edu/activities/books/networkingsoftware/chapter7/Sockets/socketsimple.htm "setInterface(null)" -> falls back on socket binding to find the interface
            }

            var udpclients = new List<UdpClient>();
            string multicastAddress = "239.255.255.250";
            int multicastPort = 1900; // MulticastAddress.PortSSDP
            foreach (var ni in interfaces)
            {
                // ipaddr is the interface's first IPv4 unicast address, or IPAddress.Any for the
                // null placeholder or for an interface without IPv4; it sets both the multicast
                // membership interface and the bind address.
                try
                {
                    //the use of the ip in the BindEndPoint seems to matter on mac - use the first ip try make it work
                    var ipaddr = ni?.GetIPProperties().UnicastAddresses.FirstOrDefault(x => x.Address.AddressFamily == AddressFamily.InterNetwork)?.Address ?? IPAddress.Any;
                    var udpClient = new UdpClient
                    {
                        EnableBroadcast = true,
                        MulticastLoopback = true,
                        ExclusiveAddressUse = false
                    };
                    // With ExclusiveAddressUse off and ReuseAddress on, this socket can share
                    // addresses with other sockets on the host.
                    udpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);

                    // 4.13.5.5. must be same config as ipmd
                    udpClient.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, new MulticastOption(IPAddress.Parse(multicastAddress), ipaddr));
                    // With a TTL of 2, the M-SEARCH can cross at most one router.
                    udpClient.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, 2);
                    ProtectAgainstICMPUnreachable(udpClient);
                    // Port 0 takes an ephemeral port, and SSDP replies are unicast back to this
                    // port rather than to 1900.
                    udpClient.Client.Bind(new IPEndPoint(ipaddr, 0));
                    // http://opcfoundation-onlineapplications.org/jobs/update/demo_server/src/Mono.Nat/StunClient.cs line 92
                    StartListenMessages(udpClient, linkedCancellationTokenSource.Token);

                    // The receive loop starts before any request is sent, so replies to the first
                    // M-SEARCH are caught. A client whose setup threw is never added and never
                    // sends.
                    udpclients.Add(udpClient);
                }
                catch (Exception exception)
                {
                    // A failure on one interface is logged and the search continues; if every
                    // interface fails, nothing is sent but the waits still run.
                    Log.Warn(exception, "Failed to bind to interface {interface}", ni);
                }
            }

            // MX asks responders to spread their replies over up to 3 seconds, which fits inside
            // each 5000 ms wait.
            const int searchMaxWaitTimeSecs = 3;
            // Three rounds of 5000 ms give the roughly 15 second default search time.
            const int STUN_RETRIES = 3;
            const int STUN_TIMEOUT_MS = 5000;
            // Header lines end in CRLF and a blank line ends the request; ST carries deviceType
            // unchanged, and replies must echo it exactly to be accepted.
            string MSearchMessage =
                   "M-SEARCH * HTTP/1.1\r\n" +
                   "HOST: 239.255.255.250:1900\r\n" +
                   "ST:" + deviceType + "\r\n" +
                   "MAN:\"ssdp:discover\"\r\n" +
                   "MX:" + searchMaxWaitTimeSecs + "\r\n" +
                   "\r\n";

            try
            {
                for (int i = 0; i < STUN_RETRIES; i++)
                {
                    foreach (var udp in udpclients)
                    {
                        try
                        {
                            var bytes = Encoding.UTF8.GetBytes(MSearchMessage);
                            await udp.SendAsync(bytes, bytes.Length, multicastAddress, multicastPort);
                        }
                        catch (Exception exception)
                        {
                            // A send failure skips only this socket for this round; the socket
                            // still sends in later rounds and keeps receiving.
                            Log.Warn(exception, $"Failed to multicast on interface {((IPEndPoint) udp.Client.LocalEndPoint).Address}.");
                        }
                    }

                    // Only the caller's token is passed here; cancelling it throws out of the loop,
                    // and the sockets are still closed below.
                    await Task.Delay(STUN_TIMEOUT_MS, cancellationToken);
                }
            }
            finally
            {
                // cancel and close
                foreach (var udpClient in udpclients)
                {
                    // Cancelling first makes a receive loop that still gets a message stop without
                    // reporting it; the receive that Close ends is swallowed.
                    messageCanceler.Cancel();
                    // The using block disposes the socket even if Close throws.
                    using (udpClient)
                    {
                        udpClient.Close();
                    }
                }
            }

            // Starts a fire-and-forget loop for one socket; every loop shares uriMap, callback and
            // deviceType with the enclosing search.
            void StartListenMessages(UdpClient udpClient, CancellationToken messageCancellationToken)
            {
                // endless loop until cancel is requested or exception (i.e. closed by cancel()
                // NOTE: this loop will run one more time after cancel is called
                async void ReceiveAsync()
                {
                    while (!messageCancellationToken.IsCancellationRequested)
                    {
                        var didReceive = false;
                        UdpReceiveResult msg = default;

                        try
                        {
                            // A failed receive, the socket failing or Close ending it after
                            // cancel, is swallowed and the loop ends below without a report.
                            msg = await udpClient.ReceiveAsync();
                            didReceive = true;
                        }
                        catch
                        {
                        }

                        // A failed receive ends this socket's loop for good; the loop is not
                        // restarted.
                        if (!didReceive)
                        {
                            break;
                        }

                        var from = msg.RemoteEndPoint.Address.ToString();
                        var port = msg.RemoteEndPoint.Port.ToString();
                        var bytes = msg.Buffer;
                        // bail if canceled
                        if (messageCancellationToken.IsCancellationRequested)
                        {
                            return;
                        }

                        try
                        {
                            var remoteEndPoint = from + ":" + port;
                            string response = Encoding.UTF8.GetString(bytes, 0, bytes.Length);

                            Log.Trace("{from} - {data}", remoteEndPoint, response);

                            // note: SSDP header names are case-insensitive
                            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                            // Both CRLF and bare LF line endings are accepted, and lines without a
                            // colon, such as the status line, are skipped.
                            foreach (var line in response.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None))
                            {
                                if (line.Contains(":"))
                                {
                                    // Splitting only at the first colon keeps values whole:
                                    // "LOCATION: a:b:c" gives the name LOCATION and the value
                                    // "a:b:c".
                                    var components = line.Split(new[] { ':' }, 2);
                                    var name = components[0].Trim();
                                    // When a header repeats, its first value is kept.
                                    if (!headers.ContainsKey(name))
                                    {
                                        headers.Add(name, components.ElementAt(1).Trim());
                                    }
                                }
                            }
                            // there needs to be stateflow and at a minimum indication that this is a SyvaTro device
                            if (!headers.ContainsKey("LOCATION") || !headers.ContainsKey("ST") || !headers.ContainsKey("USN"))
                            {
                                // Incomplete replies are dropped silently, and the loop waits for
                                // the next datagram.
                                continue;
                            }

                            // ST is compared by exact, case-sensitive equality, unlike the header
                            // names.
                            if (headers["ST"] != deviceType)
                            {
                                Log.Debug("Ignoring answer from unknown device type {st}", headers["ST"]);
                                continue;
                            }

                            var uri = headers["LOCATION"];
                            var usn = headers["USN"];
                            lock (uriMap)
                            {
                                // Keying by USN means a device that answers on several interfaces,
                                // or answers each of the three rounds, is reported only once. The
                                // callback runs inside the lock, so callbacks from different
                                // sockets never overlap.
                                if (!uriMap.ContainsKey(usn))
                                {
                                    uriMap.Add(usn, uri);

                                    callback(uri);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Log.Warn(e, "Error in UDP Callback");
                            // The rethrow leaves an async void method, so it does not reach the
                            // task returned by SearchAsync.
                            throw;
                        }
                    }
                }
                ReceiveAsync();
            }
        }

        // emulate code from STUN as its not exposed
        internal static void ProtectAgainstICMPUnreachable(UdpClient udpClient)
        {
            // Unblock ICMP port unreachable exceptions, see https://stackoverflow.com/questions/5199026/getting-connection-reset-by-peer-in-udp-client-receive-call
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                // The control code below is Windows-specific, so other platforms leave the socket
                // unchanged.
                return;
            }
            const uint IOC_IN = 0x80000000;
            const uint IOC_VENDOR = 0x18000000;
            const uint SIO_UDP_CONNRESET = IOC_IN | IOC_VENDOR | 12;
            try
            {
                // Passing false turns off connection-reset reporting. An ICMP port unreachable
                // caused by an earlier send then no longer fails a later receive, which would
                // otherwise end the receive loop.
                udpClient.Client.IOControl(unchecked((int)SIO_UDP_CONNRESET), new[] { Convert.ToByte(false) }, null);
            }
            catch (Exception exception)
            {
                // A failure is only logged, and the socket is still used.
                Log.Warn(exception, "ProtectAgainstICMPUnreachable failed");
            }
        }
    }
}
