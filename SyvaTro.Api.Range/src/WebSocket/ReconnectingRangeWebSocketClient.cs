/*
 * Keeps one ClientWebSocket to a fixed URI open for text messages. OpenAsync connects and then
 * starts ReceiveLoopAsync on the thread pool, which reads whole messages and raises
 * MessageReceived for each one. When a read fails or the server closes, the loop reconnects after
 * delays of 1, 2, 3, 4 and 5 seconds. The _isClosing flag and the shared cancellation token stop
 * both receiving and reconnecting, and Send serialises writes with a one-slot semaphore because a
 * ClientWebSocket allows only one send at a time.
 */
using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using SyvaTro.Api.Range.Abstractions.Interfaces;

namespace SyvaTro.Api.Range.WebSocket
{
    /// <summary>
    /// Text websocket to a range server. A connection that drops without CloseAsync is opened
    /// again, up to MaxReconnectAttempts times with a growing delay; Closed is raised only once it
    /// gives up or is closed on purpose.
    /// </summary>
    public class ReconnectingRangeWebSocketClient : IWebSocket
    {
        /// <summary>
        /// Tries allowed per outage; the counter is reset by every received message, so each new
        /// outage gets all five again.
        /// </summary>
        private const int MaxReconnectAttempts = 5;
        /// <summary>
        /// Base delay: try n waits n times this, so five failed tries wait 1+2+3+4+5 = 15 seconds
        /// in all before giving up.
        /// </summary>
        private static readonly TimeSpan ReconnectDelay = TimeSpan.FromSeconds(1);

        private readonly ILogger _logger;
        private readonly Uri _uri;
        /// <summary>
        /// Cancelled only by Dispose; its token ends any pending connect, receive, send lock wait,
        /// send or reconnect delay.
        /// </summary>
        private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Initial count of 1, so only one Send writes to the socket at a time.
        /// </summary>
        private readonly SemaphoreSlim _sendLock = new SemaphoreSlim(1);
        /// <summary>
        /// Replaced on every ConnectAsync; the receive loop and Send always use whichever socket is
        /// current.
        /// </summary>
        private ClientWebSocket _webSocket;
        /// <summary>
        /// Set by CloseAsync and Dispose; it tells the receive loop that an ending is intended, so
        /// it must not reconnect or raise Closed itself.
        /// </summary>
        private bool _isClosing;

        public event EventHandler<string> MessageReceived;
        public event EventHandler<Exception> Error;
        public event EventHandler Closed;

        /// <summary>
        /// Reports None before the first connect.
        /// </summary>
        public WebSocketState State => _webSocket?.State ?? WebSocketState.None;

        public ReconnectingRangeWebSocketClient(ILoggerFactory loggerFactory, Uri webSocketUri)
        {
            _logger = loggerFactory.CreateLogger<ReconnectingRangeWebSocketClient>();
            _uri = webSocketUri;
        }

        /// <summary>
        /// Returns false without starting the receive loop when the first connect fails; no retry
        /// is made for this first connect.
        /// </summary>
        public async Task<bool> OpenAsync()
        {
            if (!await ConnectAsync().ConfigureAwait(false))
            {
                return false;
            }

            // Fire-and-forget: the loop runs until closing, disposal or giving up, and catches its
            // own receive and delay exceptions.
            _ = Task.Run(ReceiveLoopAsync);
            return true;
        }

        private async Task<bool> ConnectAsync()
        {
            // The previous socket is disposed first, because a ClientWebSocket cannot be connected
            // a second time once it has been used.
            _webSocket?.Dispose();
            _webSocket = new ClientWebSocket();
            try
            {
                await _webSocket.ConnectAsync(_uri, _cancellationTokenSource.Token).ConfigureAwait(false);
                return true;
            }
            catch (Exception e) when (!_cancellationTokenSource.IsCancellationRequested)
            {
                // Reached only when not cancelled; a connect that Dispose cancels throws out of
                // ConnectAsync instead of returning false.
                _logger.LogWarning(e, "Could not connect to {WebSocketUri}", _uri);
                return false;
            }
        }

        private async Task ReceiveLoopAsync()
        {
            // Counts the reconnect tries made in the current outage.
            var reconnectAttempts = 0;
            while (true)
            {
                try
                {
                    string message;
                    // Reads until the server sends a close frame, which ReceiveMessageAsync turns
                    // into null.
                    while ((message = await ReceiveMessageAsync().ConfigureAwait(false)) != null)
                    {
                        // A received message proves the connection works, so the retry budget
                        // starts again at zero.
                        reconnectAttempts = 0;
                        MessageReceived?.Invoke(this, message);
                    }
                }
                catch (Exception e) when (!_isClosing && !_cancellationTokenSource.IsCancellationRequested)
                {
                    // Unexpected failures are logged and raised as Error, and the loop then falls
                    // through to reconnecting.
                    _logger.LogWarning(e, "Websocket {WebSocketUri} failed", _uri);
                    Error?.Invoke(this, e);
                }
                catch (Exception)
                {
                    // Closed or disposed on purpose while receiving.
                }

                // After an intended close or disposal the loop ends quietly; CloseAsync raises
                // Closed itself.
                if (_isClosing || _cancellationTokenSource.IsCancellationRequested)
                {
                    return;
                }

                var reconnected = false;
                // A close from the server also ends up here, and is handled like a dropped
                // connection.
                while (!reconnected && reconnectAttempts < MaxReconnectAttempts && !_isClosing)
                {
                    reconnectAttempts++;
                    try
                    {
                        // Waits 1 s on the first try and 5 s on the fifth; Dispose cancels the
                        // wait and ends the loop.
                        await Task.Delay(ReconnectDelay * reconnectAttempts, _cancellationTokenSource.Token).ConfigureAwait(false);
                    }
                    catch (OperationCanceledException)
                    {
                        return;
                    }

                    _logger.LogInformation("Reconnecting to {WebSocketUri}, attempt {Attempt}", _uri, reconnectAttempts);
                    // On success the outer loop goes back to receiving on the new socket.
                    reconnected = await ConnectAsync().ConfigureAwait(false);
                }

                if (!reconnected)
                {
                    // Closed is raised here only when giving up, not when CloseAsync ran during
                    // the reconnect tries.
                    if (!_isClosing)
                    {
                        Closed?.Invoke(this, EventArgs.Empty);
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Returns null when the server closes the connection.
        /// </summary>
        private async Task<string> ReceiveMessageAsync()
        {
            // Messages longer than 4096 bytes come in several reads; they are joined in the stream
            // until EndOfMessage, then decoded once, so a multi-byte UTF-8 character split between
            // reads still decodes correctly.
            var buffer = new byte[4096];
            using var message = new MemoryStream();
            WebSocketReceiveResult result;
            do
            {
                result = await _webSocket.ReceiveAsync(new ArraySegment<byte>(buffer), _cancellationTokenSource.Token).ConfigureAwait(false);
                if (result.MessageType == WebSocketMessageType.Close)
                {
                    return null;
                }

                message.Write(buffer, 0, result.Count);
            } while (!result.EndOfMessage);

            return Encoding.UTF8.GetString(message.ToArray());
        }

        public async Task Send(string message)
        {
            // The wait for the lock and the send both stop when Dispose cancels the token.
            var bytes = Encoding.UTF8.GetBytes(message);
            await _sendLock.WaitAsync(_cancellationTokenSource.Token).ConfigureAwait(false);
            try
            {
                await _webSocket.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, _cancellationTokenSource.Token).ConfigureAwait(false);
            }
            finally
            {
                // Released in finally, so a failed send does not block every later Send.
                _sendLock.Release();
            }
        }

        /// <summary>
        /// Ends the connection without reconnecting. With waitForAcknowledgement the close
        /// handshake waits for the server's answer; otherwise only the close frame is sent.
        /// </summary>
        public async Task<bool> CloseAsync(bool waitForAcknowledgement = true)
        {
            // Set before the state check, so even a call on a socket that is not open stops the
            // loop from reconnecting.
            _isClosing = true;
            if (State != WebSocketState.Open)
            {
                // Nothing is sent and Closed is not raised when the socket is not open.
                return false;
            }

            if (waitForAcknowledgement)
            {
                // CancellationToken.None, so the close handshake does not depend on the disposal
                // token.
                await _webSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None).ConfigureAwait(false);
            }
            else
            {
                await _webSocket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None).ConfigureAwait(false);
            }

            // Raised here once; the receive loop sees _isClosing and returns without raising it
            // again.
            Closed?.Invoke(this, EventArgs.Empty);
            return true;
        }

        public void Dispose()
        {
            // The flag is set and the token cancelled before disposing, so a pending receive or
            // delay makes the loop exit instead of reconnecting; Closed is not raised.
            _isClosing = true;
            _cancellationTokenSource.Cancel();
            _webSocket?.Dispose();
        }
    }
}
