/*
 * Polls SNTP servers over UDP and publishes filtered replies. A shared SntpHostClient per host
 * name runs a loop that sends a request to port 123, waits up to five seconds for an answer and
 * then sleeps for the poll interval. An AsyncManualResetEvent lets the loop poll only while at
 * least one listener is attached. Each SntpClient subscribes to its host's shared client on Start,
 * copies each reply, runs the copy through its own filter and raises DataReceived. GetDataAsync
 * wraps this into one awaited reply.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Devices.Logging;

namespace SyvaTro
{
    public class SntpClient : IDisposable
    {
        /// <summary>
        /// Bounds as log2 seconds: 3 gives an 8-second floor and 10 a 1024-second ceiling.
        /// </summary>
        public static byte MinPollInterval = 3;
        public static byte MaxPollInterval = 10;

        /// <summary>
        /// Queries an NTP server for NTP messages
        /// </summary>
        /// <remarks>
        /// A note about SNTP vs NTP - Simple Network Time Protocol (SNTP) imports the practical protocol specification 
        /// from Version 4, but not the entire suite of NTP algorithms. For instance, it provides no consistency checks
        /// or algorithms to mitigate between multiple sources and cannot operate as a server.
        /// </remarks>
        /// <param name="host"></param>
        /// <returns></returns>
        public static Task<NtpMessage> GetDataAsync(string host)
        {
            return GetDataAsync(host, CancellationToken.None);
        }

        
        public static async Task<NtpMessage> GetDataAsync(string host, CancellationToken cancellationToken)
        {
            // The first reply or a cancellation completes the source. The other path then fails
            // its TrySet and returns, so the client is disposed once.
            var tcs = new TaskCompletionSource<NtpMessage>();

            var client = new SntpClient(host);

            cancellationToken.Register(() =>
            {
                if (!tcs.TrySetCanceled()) return;
                using (client)
                    client.DataReceived -= OnMessage;
            });

            void OnMessage(NtpMessage message)
            {
                if (!tcs.TrySetResult(message)) return;
                using (client)
                    client.DataReceived -= OnMessage;
            }

            // Subscribing before Start matters, because Start may deliver cached data
            // synchronously.
            client.DataReceived += OnMessage;
            client.Start();

            // A cancelled source makes this await throw TaskCanceledException.
            var data = await tcs.Task;
            return data;
        }

        private readonly string _host;
        private SntpHostClient _inner;
        private static readonly ILog Log = LogProvider.For<SntpClient>();
        /// <summary>
        /// Each instance keeps its own filter state; null publishes raw offsets.
        /// </summary>
        public INtpFilter DataFilter { get; set; } = new KalmanNtpFilter();

        public SntpClient(string host)
        {
            _host = host;
        }

        public void Start()
        {
            // Repeated calls do nothing until Dispose clears the reference.
            if (_inner != null) return;
            _inner = SntpHostClient.Get(_host);
            _inner.DataReceived += InnerOnDataReceived;

            // Cached data is reused if it arrived within the last poll interval. With a 64 s
            // interval, data from 30 s ago gives +34 s and is delivered at once. Null Data yields
            // null and skips reuse.
            var deltaTimeToExpireFromNow = _inner.Data?.DestinationTimestamp - (DateTimeOffset.Now - TimeSpan.FromSeconds(_inner.PollInterval));
            if (deltaTimeToExpireFromNow != null && deltaTimeToExpireFromNow >= TimeSpan.Zero)
            {
                Log.Trace("Reusing Data");
                InnerOnDataReceived(_inner.Data);
            }
        }

        public NtpMessage Data { get; private set; }

        private void InnerOnDataReceived(NtpMessage message)
        {
            // Errors from copying, filtering, logging or subscribers are logged so they don't
            // escape into the shared polling loop or into Start.
            try
            {
                // The shared message is copied because FilteredOffset is set per client.
                message = new NtpMessage(message);
                message.Filter(DataFilter);
                Log.Trace(
                    "NTP offset(s): {offset} FILTER(s): {filteredOffset} DELAY(ms): {delay} T1: {originate:o} T2: {receive:o} T3: {transmit:o} T4: {destination:o} HOST: {host} REF: {refId}",
                    message.LocalClockOffset.TotalSeconds, message.FilteredOffset.TotalSeconds, message.RoundTripDelay.TotalMilliseconds, message.OriginateTimestamp, message.ReceiveTimestamp, message.TransmitTimestamp, message.DestinationTimestamp, _host, message.ReferenceId);

                Data = message;
                DataReceived?.Invoke(Data);
            }
            catch (Exception e)
            {
                Log.Error($"NTP client callback threw an exception: {e}");
            }
        }

        public event Action<NtpMessage> DataReceived;

        /// <summary>
        /// Only detaches from the shared poller, which pauses once no listeners remain.
        /// </summary>
        public void Dispose()
        {
            if (_inner == null) return;
            _inner.DataReceived -= InnerOnDataReceived;
            _inner = null;
        }

        /// <summary>
        /// A poller shared per host: the cache keeps one instance per host name, so every
        /// SntpClient for that host sees the same replies and poll interval.
        /// </summary>
        private sealed class SntpHostClient : IDisposable
        {
            private readonly string _host;

            static readonly ConcurrentDictionary<string, SntpHostClient> Cache = new ConcurrentDictionary<string, SntpHostClient>(StringComparer.OrdinalIgnoreCase);
            private Action<NtpMessage> _dataReceived;

            public static SntpHostClient Get(string host)
            {
                // Host names are compared ignoring case, so names that differ only in case share
                // one poller.
                return Cache.GetOrAdd(host, h => new SntpHostClient(h));
            }

            readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
            /// <summary>
            /// Starts at the floor, 8 s with the default bounds.
            /// </summary>
            public uint PollInterval = 1u << SntpClient.MinPollInterval;
            private readonly object _dataReceivedLock = new object();
            private readonly AsyncManualResetEvent _gate = new AsyncManualResetEvent();

            public event Action<NtpMessage> DataReceived
            {
                add
                {
                    // The lock keeps listener changes and the gate in step. The gate opens only on
                    // the change from no listeners to one.
                    lock (_dataReceivedLock)
                    {
                        var isFirstListener = _dataReceived == null;
                        _dataReceived += value;
                        if (isFirstListener)
                        {
                            Log.Trace("opening gate");
                            _gate.Set();
                        }
                    }
                }
                remove
                {
                    // When the last listener leaves, the loop blocks at its next WaitAsync; a
                    // sleep already in progress finishes first.
                    lock (_dataReceivedLock)
                    {
                        _dataReceived -= value;
                        if (_dataReceived == null)
                        {
                            Log.Trace("closing gate");
                            _gate.Reset();
                        }
                    }
                }
            }


            private SntpHostClient(string host)
            {
                _host = host;
                // The loop starts here, but it waits at the gate until a listener subscribes.
                Task.Factory.StartNew(Loop, TaskCreationOptions.LongRunning);
            }

            private async void Loop()
            {
                Log.Info("Starting SNTP client {host} with poll interval {interval}", _host, PollInterval);
                try
                {
                    while (true)
                    {
                        await _gate.WaitAsync();

                        // Times the whole cycle so the sleep subtracts the time spent waiting for
                        // the reply.
                        var sw = Stopwatch.StartNew();
                        try
                        {
                            try
                            {
                                using (var client = new System.Net.Sockets.UdpClient())
                                {
                                    Log.Trace("Sending NTP query to {host}", _host);
                                    var sntpMsg = new NtpMessage();
                                    var data = sntpMsg.ToArray();

                                    await client.SendAsync(data, data.Length, _host, 123);
                                    var receiveTask = client.ReceiveAsync();

                                    // Waits up to 5 seconds; on timeout the pending receive is
                                    // abandoned when the socket is disposed.
                                    if (await Task.WhenAny(receiveTask, Task.Delay(5000)) == receiveTask)
                                    {
                                        var udpReceiveResult = await receiveTask;
                                        // Wrapping the reply at once records its arrival time as
                                        // the destination timestamp.
                                        var msg = new NtpMessage(udpReceiveResult.Buffer);
                                        Log.Trace("Received NTP response from {host} after {ms} ms", _host, sw.ElapsedMilliseconds);
                                    
                                        Data = msg;
                                        OnDataReceived(Data);
                                    }
                                    else
                                    {
                                        Log.Trace("Timed out waiting for NTP Response from {host}", _host);
                                        // A timeout drops the interval back to the floor so the
                                        // next attempt comes sooner.
                                        PollInterval = 1u << SntpClient.MinPollInterval;
                                    }
                                }
                            }
                            catch (System.Net.Sockets.SocketException e)
                            {
                                Log.Debug(e.Message);
                            }
                            // Dispose cancels the token; it is checked here, and a cancelled sleep
                            // throws OperationCanceledException.
                            if (_cancellationTokenSource.Token.IsCancellationRequested) return;
                            // Sleeps for the rest of the interval: with 64 s and 2 s already
                            // spent, it waits 62 s, and an overrun cycle polls again at once.
                            var delay = TimeSpan.FromSeconds(PollInterval) - sw.Elapsed;
                            if (delay > TimeSpan.Zero)
                                await Task.Delay(delay, _cancellationTokenSource.Token);
                        }
                        catch (OperationCanceledException)
                        {
                            return;
                        }
                        catch (Exception e)
                        {
                            Log.ErrorException("Unknown Exception in SntpClient Loop", e);
                        }
                    }
                }
                finally
                {
                    Log.Info("Exiting SNTP loop {host}", _host);
                }
            }

            private void OnDataReceived(NtpMessage message)
            {
                // A "RATE" reply doubles the interval up to the ceiling, so 64 becomes 128, and it
                // is not passed to listeners.
                if (message.ReferenceId == "RATE")
                {
                    PollInterval = Math.Min(1u << SntpClient.MaxPollInterval, PollInterval * 2u);
                    Log.Warn("RATE limit encountered. Poll interval increased to {interval} for {host}", PollInterval, _host);
                }
                else
                {
                    // Adopts the server's interval but never goes below the floor: an exponent of
                    // 6 gives 64 s, while 2 gives 8 s.
                    PollInterval = Math.Max(1u << SntpClient.MinPollInterval, message.PollInterval);
                    Log.Trace("poll interval set to {interval}", PollInterval);
                    Data = message;
                    // Listeners run synchronously inside the loop, so their time counts against
                    // the sleep.
                    _dataReceived?.Invoke(message);
                }
            }

            /// <summary>
            /// Latest reply, including rate-limit replies; SntpClient.Start reads it to reuse fresh
            /// data.
            /// </summary>
            public NtpMessage Data { get; private set; }


            public void Dispose()
            {
                // Ends the loop at its next check or sleep; the instance stays in the cache.
                _cancellationTokenSource.Cancel();
            }
        }
    }
}
